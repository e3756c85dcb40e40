/*
 * Each LateUpdate turns the movement state into Animator parameters. It reads crouch, prone,
 * grounded and running from the root's FPScontroller, which a NavMeshAgent on the root overrides.
 * It then builds a local move vector from input, the agent's velocity or the controller's
 * velocity, and writes it to hashed parameters. The same values are copied into the public Char*
 * fields. Start must run first, since it caches the components and hashes that LateUpdate uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterAnimation : MonoBehaviour
{
    /// <summary>
    /// Not serialized: these are overwritten every LateUpdate and only mirror what was sent to the
    /// Animator.
    /// </summary>
    [System.NonSerialized]
    public float CharHorizontalMovement;            // Horizontal movement passed to animator
    [System.NonSerialized]
    public float CharVerticalMovement;              // Vertical movement passed to animator
    [System.NonSerialized]
    public bool CharRunning;                        // Is running ?
    [System.NonSerialized]
    public bool CharFireEvent = false;              // Fire
    [System.NonSerialized]
    public bool CharJumping;                        // Jump
    [System.NonSerialized]
    public bool CharCrouch;                         // Crouch

    public GameObject animationSyncHelper;          // Animation helper gameobject in f/p mode
    public GameObject animationForHands;            // Animation helper gameobject in third person mode
    public GameObject activeWeapon;                 // Weapon animation (Reload,Fire,etc..)
    public GameObject animationType;                // Animation container (Idle,walk,etc..)
    public WeaponManager weaponManager;             // WeaponManager component

    /// <summary>
    /// Recomputed every LateUpdate from the crouch and prone flags.
    /// </summary>
    Action action;

    public bool menuPlayer;                         // For menu scene, playing idle

    public animations Animations;

    public List<WeaponScript> twoHandedWeapons;
    public List<WeaponScript> pistols;
    public List<WeaponScript> knivesNades;

    [System.Serializable]
    public class animations
    {
        public AnimationClip jumpPose;
        public AnimationClip stayIdle;
        public AnimationClip crouchIdle;
        public AnimationClip proneIdle;
        public AnimationClip walkFront;
        public AnimationClip walkBack;
        public AnimationClip walkLeft;
        public AnimationClip walkRight;
        public AnimationClip runFront;
        public AnimationClip crouchFront;
        public AnimationClip crouchLeft;
        public AnimationClip crouchRight;
        public AnimationClip crouchBack;
        public AnimationClip proneFront;
        public AnimationClip proneLeft;
        public AnimationClip proneRight;
        public AnimationClip proneBack;
        public AnimationClip pistolIdle;
        public AnimationClip knifeIdle;
        public AnimationClip gunIdle;
    }

    public enum Action
    {
        Stand,
        Crouch,
        Prone
    };

    // Components
    FPScontroller fpsController;
    UnityEngine.NavMeshAgent navMeshAgentComp;
    Animation animationComp;
    Animator animatorComp;

    public bool isMine = true;


    // Hashs to animator params.. more optimized
    int HorizontalMovementParamHash = -1;
    int VerticalMovementParamHash = -1;
    int RunParamHash = -1;
    int RunningParamHash = -1;
    int FireParamHash = -1;
    int JumpParamHash = -1;
    int CrouchParamHash = -1;


    public void Start()
    {
        // LateUpdate reads fpsController without a null check, so the root object must carry an
        // FPScontroller.
        fpsController = transform.root.GetComponent<FPScontroller>();
        navMeshAgentComp = transform.root.GetComponent<UnityEngine.NavMeshAgent>();
        animatorComp = GetComponent<Animator>();

        HorizontalMovementParamHash = Animator.StringToHash("Horizontal");
        VerticalMovementParamHash = Animator.StringToHash("Vertical");
        RunParamHash = Animator.StringToHash("Run");
        RunningParamHash = Animator.StringToHash("Running");
        FireParamHash = Animator.StringToHash("Fire");
        JumpParamHash = Animator.StringToHash("Jump");
        CrouchParamHash = Animator.StringToHash("Crouch");

        if (weaponManager)
        {
            ThirdPersonWeaponControl(); // initialize weapon for hands
        }
    }

    public void LateUpdate()
    {
        float RunSpeed = fpsController.movement.RunSpeed;
        bool crouch = fpsController.crouch;
        bool prone = fpsController.prone;
        bool grounded = fpsController.grounded;
        bool Walking = fpsController.Walking;
        bool Running = fpsController.Running;

        // For agents, grounded is forced true and running means a speed of at least 80% of
        // RunSpeed. Example: RunSpeed 5 counts as running from 4 upward.
        if (navMeshAgentComp != null)
        {
            grounded = true;

            float velocity = navMeshAgentComp.velocity.magnitude; // world velocity of the agent.

            Walking = (velocity > 0.01f);
            Running = (velocity >= RunSpeed * 0.8f);
        }

        bool movingForward = false;
        bool movingBackward = false;
        bool movingRight = false;
        bool movingLeft = false;

        Vector3 vel = Vector3.zero;
        // On the menu, vel stays zero, so the Animator gets neutral movement values.
        if (!menuPlayer)
        {
            if (isMine) // if we control the player
            {
                // For the local player the raw input axes are already relative to the character
                // and are used as they are.
                vel = new Vector3(GameInput.GetMoveAxisHorizontal(), 0, GameInput.GetMoveAxisVertical());
                movingForward = vel.z > 0.05f;
                movingBackward = vel.z < -0.05f;
                movingRight = vel.x > 0.05f && vel.z > -0.05f;
                movingLeft = vel.x < -0.05f && vel.z > -0.05f;
            }
            else if (navMeshAgentComp != null)  // if it's AI
            {
                // The world velocity is divided by RunSpeed, then rotated by the inverse root
                // rotation into root-local axes. Example: RunSpeed 5 and 2.5 straight ahead give
                // vel.z 0.5.
                vel = navMeshAgentComp.velocity / RunSpeed;

                Quaternion rotation = Quaternion.Inverse(transform.root.rotation);
                vel = rotation * vel;

                movingForward = vel.z > 0.01f;
                movingBackward = vel.z < -0.01f;
                // AI strafing also needs a forward component below 0.5, so in the example above
                // the strafe flags stay false.
                movingRight = vel.x > 0.05f && vel.z > -0.05f && vel.z < 0.5f;
                movingLeft = vel.x < -0.05f && vel.z > -0.05f && vel.z < 0.5f;
            }
            else // if it's remote player
            {
                // A remote player's velocity is turned into the controller's local frame but not
                // divided by RunSpeed, so its values can be larger than the AI's.
                vel = fpsController.movement.velocity;

                Quaternion rotation = Quaternion.Inverse(fpsController.gameObject.transform.rotation);
                vel = rotation * vel;

                movingForward = vel.z > 0.05f;
                movingBackward = vel.z < -0.05f;
                movingRight = vel.x > 0.05f && vel.z > -0.05f;
                movingLeft = vel.x < -0.05f && vel.z > -0.05f;
            }
        }

        if (weaponManager && weaponManager.SelectedWeapon)
        {

            // The active weapon object is renamed to the selected weapon's name every frame.
            activeWeapon.name = weaponManager.SelectedWeapon.weaponName;

        }

        if (!crouch && !prone)
        {
            action = Action.Stand;
        }
        else
        {
            if (crouch && !prone)
            {
                action = Action.Crouch;
            }
            if (!crouch && prone)
            {
                action = Action.Prone;
            }
            // When both flags are set, crouch takes priority over prone.
            if (crouch && prone)
            {
                action = Action.Crouch;
            }
        }

        CharVerticalMovement = vel.z;
        animatorComp.SetFloat(VerticalMovementParamHash, vel.z);

        CharHorizontalMovement = vel.x;
        animatorComp.SetFloat(HorizontalMovementParamHash, vel.x);

        CharRunning = Running;
        animatorComp.SetBool(RunParamHash, CharRunning);
        // Running is sent twice: as the bool "Run" and as a 0/1 float "Running".
        animatorComp.SetFloat(RunningParamHash, CharRunning ? 1f : 0f);

        // Jump is simply "not grounded", so for NavMeshAgent characters it is always false.
        CharJumping = !grounded;
        animatorComp.SetBool(JumpParamHash, CharJumping);

        CharCrouch = crouch;
        // Only the crouch flag reaches the Animator; prone sets no parameter here.
        animatorComp.SetFloat(CrouchParamHash, CharCrouch ? 1f : 0f);
    }

    public void ThirdPersonWeaponControl()
    {

        // Renames the hands helper object to "Null".
        animationForHands.name = "Null";
    }
}
