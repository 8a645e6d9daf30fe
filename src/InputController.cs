/*
 * Turns mouse or touch input into an angle and clicks. On desktop, the angle comes from the scroll
 * wheel before a hero registers and from horizontal mouse motion afterwards; it is wrapped to [−π,
 * π) and rolls the main camera. On other platforms, GetPhoneAngle reads the accelerometer on
 * Android and iPhone. Each press first raycasts for a ClickableObject and calls its Select, and
 * only if none is hit does the registered hero jump. After registration, FixedUpdate eases the
 * camera toward the hero.
 */
using UnityEngine;

// Need camera component on this script
[RequireComponent(typeof(Camera))]
public class InputController : MonoBehaviour {
	
	// Mouse sensitivity divider
	private const float MOUSE_SENSITIVITY_DIVIDER = 25f;
	
	// Wheel sensitivity divider
	private const float SCROLL_SENSITIVITY_DIVIDER = 0.5f;
	
	// Camera orto
	private const float CAMERA_ORTHOGRAPHIC_SIZE = 27f;
	
	// CAMERA SUPERB MOVEMENT! ZOOM AND LEAN!
	private const float CAMERA_ZOOM_SPEED = 0.005f;
	/// <summary>
	/// Each physics step moves the camera 3.5% of the remaining distance to the hero.
	/// </summary>
	private const float CAMERA_MOVE_SPEED = 0.035f;
	
	// length od the ray
	private const float RayLength = 1000f;
	
	// points
	private Vector2 downPos; 
	
	private Vector3 origPos;
	
	private float origSize;
	
	/// <summary>
	/// Null until HeroController.Start registers a hero; many branches below switch on this.
	/// </summary>
	private HeroController heroController = null;
	
	/// <summary>
	/// Starting at π, the hero's UpdateOrientation picks the up orientation with gravity −y.
	/// </summary>
	private float mouseAngle = Mathf.PI;
  	
	void Start()
	{
		this.origPos = Camera.main.transform.position;
		this.origSize = Camera.main.orthographicSize;
		
		// reset time scale
		Time.timeScale = 1;
	}
	
	public void RegisterHero(HeroController heroController)
	{
		this.heroController = heroController;
	}
	
	private void Update()
	{
		// Get input events
		if ((Application.platform == RuntimePlatform.WindowsPlayer) ||
				(Application.platform == RuntimePlatform.WindowsEditor) ||
				(Application.platform == RuntimePlatform.OSXPlayer) ||
				(Application.platform == RuntimePlatform.OSXEditor))
		{
			
			// check if we are playing game
			if (this.heroController == null) {
				// rotate with the scroll wheel (only in the intro)
				Screen.showCursor = true;
				// Dividing by 0.5 means one unit of scroll turns the angle by 2 radians, in the
				// opposite sense to mouse X.
				this.mouseAngle -= Input.GetAxis("Mouse ScrollWheel") / SCROLL_SENSITIVITY_DIVIDER;
			}else {
				Screen.showCursor = false;
				
				// rotate camera
				this.mouseAngle += Input.GetAxis("Mouse X") / MOUSE_SENSITIVITY_DIVIDER;
			}
			
			// Wraps into [−π, π). For example, 3.2 becomes 3.2 − 2π ≈ −3.08.
			if (this.mouseAngle >= Mathf.PI)
			{
				this.mouseAngle -= 2 * Mathf.PI;
			}
			if (this.mouseAngle < -Mathf.PI)
			{
				this.mouseAngle += 2 * Mathf.PI;
			}
			
			// Roll in degrees is the angle plus 180, so the starting angle π gives 360, the same
			// as no roll.
			Camera.main.transform.rotation = Quaternion.Euler(0, 0, (this.mouseAngle * 180 / Mathf.PI) + 180);
			
			if (Input.GetMouseButtonDown(0))
			{
				this.downPos = Input.mousePosition;
				// A hit on a clickable object takes priority, and the jump happens only when
				// nothing clickable is hit.
				if (!this.Click(downPos)) {
					// jump if we can
					if (this.heroController != null) {
						this.heroController.Jump();
					}
				}
			}
		}else {
			// Each touch that began this frame is handled separately. A second Jump in the same
			// frame is refused by Jump's own delay check.
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					this.downPos = touch.position;
					if (!this.Click(downPos)) {
						// jump if we can
						if (this.heroController != null) {
							 this.heroController.Jump();
						}
					}

					// Handle finger movements based on TouchPhase
				} else if (touch.phase == TouchPhase.Moved) {
				} else if (touch.phase == TouchPhase.Ended) {
				}
			}
		}
		
		// Escape, which Unity also reports for the Android back button, quits the application.
		if ((Application.platform == RuntimePlatform.Android)
			|| (Application.platform == RuntimePlatform.WindowsEditor))
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
				return;
			}
		}
	}
	
	
	private void FixedUpdate()
	{
		if (this.heroController != null) {
			// lock cursor
			Screen.lockCursor = true;
			// Blends only x and y toward the hero and keeps the camera's z. With the camera at x 0
			// and the hero at 10, the next step reaches 0.35.
			Camera.main.transform.position = Camera.main.transform.position * (1.0f - CAMERA_MOVE_SPEED) + new Vector3(this.heroController.transform.position.x, this.heroController.transform.position.y, Camera.main.transform.position.z) * CAMERA_MOVE_SPEED;
		}
	}
	
	private bool Click(Vector2 position)
	{
		// where we hit
		Ray clickWorldPosition = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		bool hitted = false;
		if (Physics.Raycast(clickWorldPosition, out hit, RayLength))
		{
			GameObject obj = hit.collider.gameObject;

			if (obj != null)	// we hit something
			{
				// GetComponent also finds subclasses, so Select runs the override, such as the
				// next-level or restart button.
				ClickableObject clickScr = obj.GetComponent<ClickableObject>();
				if (clickScr != null)
				{
					clickScr.Select ();
					hitted = true;
				}
			}
		}
		// True only when the first collider within 1000 units carries a ClickableObject.
		return hitted;
	}
	
	public float GetPhoneAngle()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// With the device held upright, acceleration y is about −1 and x about 0, giving
			// Atan2(0, −1) = π, the same as the desktop starting angle.
			return Mathf.Atan2(-Input.acceleration.x, Input.acceleration.y);
		}else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return Mathf.Atan2(-Input.acceleration.x, Input.acceleration.y);
		}else {
			return this.mouseAngle;
		}
	}
}
