/*
 * Each late frame, copies movement, jump, run and crouch input onto the FPScontroller fetched in
 * Awake.
 */
using UnityEngine;

public class FPSinput : MonoBehaviour
{
    private FPScontroller motor;
    
    public void Awake()
    {
        this.motor = this.GetComponent(typeof (FPScontroller)) as FPScontroller;
    }
    
    public void LateUpdate()
    {
        Vector3 directionVector = new Vector3(GameInput.GetMoveAxisHorizontal(), 0.0f, GameInput.GetMoveAxisVertical());
        // Normalizes the stick vector, caps its length at 1 and squares it: (0.5,0,0) becomes
        // length 0.25, while (1,0,1) stays unit length.
        if (directionVector != Vector3.zero) {
            float directionLength = directionVector.magnitude;
            directionVector /= directionLength;
            directionLength = Mathf.Min(1f, directionLength);
            directionLength *= directionLength;
            directionVector *= directionLength;
        }
        this.motor.inputMoveDirection = base.transform.rotation * directionVector;
        this.motor.inputJump = GameInput.GetButtonJump();
        this.motor.inputRun = GameInput.GetRunInput();
        // While crouched, the flag follows the stand-up press; otherwise it follows the crouch
        // press.
        this.motor.inputCrouch = this.motor.crouch ? GameInput.GetCrouchDown() : GameInput.GetStandupDown();
        this.motor.inputProne = false;
    }
}
