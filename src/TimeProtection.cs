using UnityEngine;
using System;

/// <summary>
/// The antihack prefab's component: every few seconds the game clock is compared with the system
/// clock, and isSpeedHackDetected is set once the game clock runs ahead of it.
/// </summary>
public class TimeProtection : MonoBehaviour
{
    public static bool isSpeedHackDetected = false;

    public float checkInterval = 3f;
    public float tolerance = 1f;

    private float startGameTime;
    private float lastCheckTime;
    private DateTime startSystemTime;

    void Start()
    {
        startGameTime = lastCheckTime = Time.realtimeSinceStartup;
        startSystemTime = DateTime.UtcNow;
    }

    void Update()
    {
        if (Time.realtimeSinceStartup - lastCheckTime < checkInterval)
            return;
        lastCheckTime = Time.realtimeSinceStartup;
        double systemElapsed = (DateTime.UtcNow - startSystemTime).TotalSeconds;
        if (lastCheckTime - startGameTime > systemElapsed * 1.1 + tolerance)
            isSpeedHackDetected = true;
    }
}
