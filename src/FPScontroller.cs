using UnityEngine;
using GalraTix;

/// <summary>
/// Character motor: moves through the CharacterController from the input fields (set by FPSinput
/// or AIController), jumps, and crouches by lowering the controller. Our own player also turns by
/// swipe: the body by yaw, the "LookObject" child by pitch.
/// </summary>
[RequireComponent (typeof (CharacterController))]
public class FPScontroller : MonoBehaviour
{
	[System.Serializable]
	public class Movement
	{
		public float WalkSpeed = 4f;
		public float RunSpeed = 7f;
		public float CrouchSpeed = 2f;
		public float JumpSpeed = 5f;
		public float Gravity = 15f;
		/// <summary>
		/// World velocity of the last move.
		/// </summary>
		[System.NonSerialized]
		public Vector3 velocity;
	}

	public Movement movement = new Movement();
	/// <summary>
	/// Controller height while crouched; the feet stay where they are.
	/// </summary>
	public float crouchHeight = 1.2f;

	/// <summary>
	/// World direction, length up to 1.
	/// </summary>
	[HideInInspector]
	public Vector3 inputMoveDirection;
	[HideInInspector]
	public bool inputJump;
	[HideInInspector]
	public bool inputRun;
	/// <summary>
	/// A press: each one toggles crouch.
	/// </summary>
	[HideInInspector]
	public bool inputCrouch;
	[HideInInspector]
	public bool inputProne;

	[HideInInspector]
	public bool crouch;
	[HideInInspector]
	public bool prone;
	[HideInInspector]
	public bool grounded = true;
	[HideInInspector]
	public bool Walking;
	[HideInInspector]
	public bool Running;

	private CharacterController controller;
	private PlayerSPController playerController;
	private Transform lookObject;
	private float standHeight;
	private float standCenterY;
	private float verticalSpeed;
	private bool invertY;

	void Awake()
	{
		controller = GetComponent<CharacterController>();
		playerController = GetComponent<PlayerSPController>();
		lookObject = transform.Find("LookObject");
		standHeight = controller.height;
		standCenterY = controller.center.y;
	}

	void Start()
	{
		invertY = PlayerPrefs.GetInt("InvertYAxis", 0) > 0;
	}

	void Update()
	{
		// Only our own player turns by swipe, and not while paused.
		if(playerController != null && playerController.isMine && Time.timeScale > 0.01f)
		{
			transform.Rotate(0f, GameInput.GetRotateAxisX(), 0f);
			// A swipe up looks up, which is a negative pitch, unless the Y axis is inverted.
			float pitch = UtilsMath.NormalizeAngle(lookObject.localEulerAngles.x) + (invertY ? 1f : -1f) * GameInput.GetRotateAxisY();
			lookObject.localEulerAngles = new Vector3(Mathf.Clamp(pitch, -60f, 60f), 0f, 0f);
		}

		if(inputCrouch)
		{
			inputCrouch = false;
			crouch = !crouch;
			float height = crouch ? crouchHeight : standHeight;
			controller.height = height;
			controller.center = new Vector3(controller.center.x, standCenterY - (standHeight - height) * 0.5f, controller.center.z);
		}

		if(inputJump)
		{
			inputJump = false;
			Jump();
		}

		float speed = crouch ? movement.CrouchSpeed : (inputRun ? movement.RunSpeed : movement.WalkSpeed);
		verticalSpeed -= movement.Gravity * Time.deltaTime;
		Vector3 motion = inputMoveDirection * speed;
		motion.y = verticalSpeed;
		controller.Move(motion * Time.deltaTime);

		grounded = controller.isGrounded;
		if(grounded && verticalSpeed < 0f)
			verticalSpeed = 0f;

		movement.velocity = controller.velocity;
		Walking = grounded && new Vector3(movement.velocity.x, 0f, movement.velocity.z).sqrMagnitude > 0.01f;
		Running = Walking && inputRun && !crouch;
	}

	/// <summary>
	/// Also the "Jump" message of a waypoint path. Only a grounded soldier jumps.
	/// </summary>
	public void Jump()
	{
		if(grounded)
			verticalSpeed = movement.JumpSpeed;
	}
}
