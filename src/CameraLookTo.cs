using UnityEngine;

/// <summary>
/// Points this camera at the lookTo transform every frame.
/// </summary>
public class CameraLookTo : MonoBehaviour
{
    public Transform lookTo;
    private Camera cam;
    // Use this for initialization
    void Start()
    {
        cam = GetComponent<Camera>();

        cam.transform.LookAt(lookTo.transform);
    }

    // Update is called once per frame
    void Update()
    {
        cam.transform.LookAt(lookTo.transform);
    }
}
