/*
 * Turns a weapon model on the menu with horizontal swipes, then spins it slowly on its own once
 * the finger has been lifted for a second. EasyTouch swipe events only record which finger is
 * being tracked and add up its scaled movement in rotationCumul. Update uses up that total a
 * little each frame as rotation, so a quick flick turns the model smoothly over several frames.
 * Swipes count only while weaponsCamera is active. The model is found again whenever the cached
 * one is missing or inactive.
 */
using UnityEngine;
using GalraTix;

public class MenuWeaponRotate : MonoBehaviour
{
	public Camera weaponsCamera;

	GameObject currentWeaponModel;
	float autoRotateTimer;
	float autoRotateVelocity;
	Rect swipeWeaponRect;
	Vector2 rotationCumul = new Vector2(0f, 0f);
	float rotationVelocity;
	bool canSwipe;
    bool isSwiping;
    public float rotateSensitivity = 0.5f;
	/// <summary>
	/// Stays at 0.2 on non-mobile platforms. CalculateScreenFactor replaces it on Android and iOS.
	/// </summary>
	float screenFactor = 0.2f;
	/// <summary>
	/// Finger index of the swipe being tracked. -2 means no finger is tracked.
	/// </summary>
	int swipeGestureIndex = -2;

	/// <summary>
	/// Scales swipe movement by the diagonal size of the screen in inches, divided by 6. For
	/// example, 1080x1920 at 440 dpi is about 5.0 inches, giving about 0.83. A 10 inch tablet gives
	/// 1.67, which is squared to 2.78 and clamped to 2.
	/// </summary>
	void CalculateScreenFactor()
	{
		if (Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer)
		{
			float devicex = Screen.width / Screen.dpi;
			float devicey = Screen.height / Screen.dpi;

			double screenInches = Mathf.Sqrt(Mathf.Pow(devicex, 2) + Mathf.Pow(devicey, 2));

			screenFactor = (float)screenInches / 6f;
			if (screenFactor > 1f)
			{
				screenFactor = screenFactor * screenFactor;
				screenFactor = Mathf.Clamp(screenFactor, 0.25f, 2f);
			}
		}
	}

	void Start()
	{
		CalculateScreenFactor();

		if (PlayerPrefs.HasKey("Sensibility"))
			rotateSensitivity = PlayerPrefs.GetFloat("Sensibility");
		Invoke("DelayStart", 0.1f);
	}

	void DelayStart()
	{
		// Disable stationnary time to get better response to input acceleration
		EasyTouch.SetStationnaryTolerance(1f);
	}

	/// <summary>
	/// Subscribe to the events
	/// </summary>
	void SubscribeEvent()
	{
		EasyTouch.On_SwipeStart += On_SwipeStart;
		EasyTouch.On_Swipe += On_Swipe;
		EasyTouch.On_SwipeEnd += On_SwipeEnd;
	}

	/// <summary>
	/// Unsubscribe to the events
	/// </summary>
	void UnsubscribeEvent()
	{
		EasyTouch.On_SwipeStart -= On_SwipeStart;
		EasyTouch.On_Swipe -= On_Swipe;
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
	}

	/// <summary>
	/// Handles the swipe start.
	/// </summary>
	/// <param name="gesture">Gesture.</param>
	void On_SwipeStart(Gesture gesture)
	{
		swipeWeaponRect = new Rect(Screen.width * 0.3f, Screen.height * 0.2f, Screen.width * .66f, Screen.height * .43f);
		if ((gesture.pickObject == null) && canSwipe && (Time.timeScale > 0f))
		{
			// A new swipe is accepted when no finger is tracked or only one touch is down. It must
			// also start inside the central rect built above.
			if (swipeGestureIndex == -2 || EasyTouch.GetTouchCount() == 1)//First pan or single pan
			{
				if (gesture.IsInRect(swipeWeaponRect, true))
				{
					swipeGestureIndex = gesture.fingerIndex;
                    isSwiping = true;
					rotationVelocity = 0f;
					rotationCumul = new Vector2(0f, 0f);
				}
			}
		}
	}

	/// <summary>
	/// Ons the swipe.
	/// </summary>
	/// <param name="gesture">Gesture.</param>
	void On_Swipe(Gesture gesture)
	{
		if ((gesture.pickObject == null) && canSwipe && (Time.timeScale > 0f))
		{
			if ((swipeGestureIndex == gesture.fingerIndex))
			{
				// Only x is used later. Update rebuilds the vector with y set to 0.
				rotationCumul += gesture.deltaPosition * rotateSensitivity * screenFactor;
			}
		}
	}

	void On_SwipeEnd(Gesture gesture)
	{
		if (gesture.fingerIndex == swipeGestureIndex)
		{
			swipeGestureIndex = -2;
            isSwiping = false;
		}
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		SubscribeEvent();
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		UnsubscribeEvent();
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		UnsubscribeEvent();
	}

	void Update()
	{
		// Event handlers read canSwipe, so they follow the camera state as of the last Update.
		canSwipe = weaponsCamera.isActiveAndEnabled;
		if (weaponsCamera.isActiveAndEnabled)
		{
			if (currentWeaponModel == null || !currentWeaponModel.activeInHierarchy)
				GetCurrentWeaponModel();
			else
            {
				if (isSwiping)
				{
					// Velocity grows 30 per second toward the remaining total, and the clamp keeps
					// it from going past that total. For example, with cumul.x = 10 and deltaTime
					// = 0.02, velocity becomes 0.6, the model turns -2.1 degrees, and 9.4 is left.
					rotationVelocity += Mathf.Sign(rotationCumul.x) * Time.deltaTime * 30f;
					rotationVelocity = Mathf.Clamp(rotationVelocity, -Mathf.Abs(rotationCumul.x), Mathf.Abs(rotationCumul.x));
					currentWeaponModel.transform.Rotate(new Vector3(0f, -rotationVelocity * 3.5f, 0f));
					rotationCumul = new Vector2(rotationCumul.x - rotationVelocity, 0f);

					autoRotateTimer = 1f;
				}
				else
				{
					// After a swipe ends, any unused total is dropped. The model waits 1 second,
					// then speeds up by 20 per second to at most 15 degrees per second.
					if (autoRotateTimer > 0f)
					{
						autoRotateTimer -= Time.deltaTime;
						autoRotateVelocity = 0f;
					}
					else
					{
						autoRotateVelocity += Time.deltaTime * 20f;
						autoRotateVelocity = Mathf.Clamp(autoRotateVelocity, 0f, 15f);
						currentWeaponModel.transform.Rotate(new Vector3(0f, autoRotateVelocity * Time.deltaTime, 0f));
					}
				}
			}
		}
	}

	/// <summary>
	/// Scans only direct children. If several are active, the last one wins. If none is active, the
	/// model stays null and the scan runs again next frame.
	/// </summary>
	void GetCurrentWeaponModel()
	{
		foreach (Transform wt in transform)
		{
			if (wt.gameObject.activeInHierarchy)
			{
				currentWeaponModel = Utils.FindGameObjectChildrenRecursively(wt.gameObject, "Mesh");
				currentWeaponModel.transform.localRotation = Quaternion.identity;
				currentWeaponModel.transform.localPosition = Vector3.zero;

				autoRotateTimer = 1f;
			}
		}
	}
}
