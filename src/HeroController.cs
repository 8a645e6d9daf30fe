/*
 * Rolls a rigidbody ball under gravity that follows the phone tilt or mouse angle. Each physics
 * step, FixedUpdate refreshes orientation from InputController, raises drag and caps speed,
 * raycasts for ground, and pushes the ball toward the input direction. Jump, which InputController
 * calls on a press that hits no ClickableObject, launches the ball opposite the ground. It also
 * stops layer 0 from colliding with layer 8 or 9, and FixedUpdate restores those collisions on
 * landing or when orientation changes. Pickups take body pivot names from a queue in a fixed
 * order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

// Force hero to have rigidbody for movement
[RequireComponent(typeof(Rigidbody))]
public class HeroController : MonoBehaviour
{
	/// <summary>
	/// Go-Up orientation means, that hero moving in vertical direction only
	/// and sideways controls are reversed
	/// </summary>
	public enum Orientation
	{
		/// <summary>
		/// Each value is the jump direction; gravity and ground point the opposite way, so right
		/// means gravity along -x.
		/// </summary>
		up,
		right,
		left,
		down
	};
	
	/// <summary>
	/// Magnitude of the per-step input force; the input direction is at most unit length.
	/// </summary>
	private float force = 10f;
	

	// touching something
	private bool isGrounded = false;
	/// <summary>
	/// True while velocity along the jump axis points along jumpDirection; while it is set, the
	/// ground raycasts are skipped.
	/// </summary>
	private bool isJumpingUp = false;
	/// <summary>
	/// Counts down once per FixedUpdate. Jumps, jump-state checks and landing resets all wait until
	/// it reaches 0.
	/// </summary>
	private int jumpColliderDisableDelay;
	/// <summary>
	/// Layer 8 stops colliding with the hero during jumps under vertical gravity, and layer 9
	/// during jumps under horizontal gravity.
	/// </summary>
	private static int horizontalLayer = 8;
	private static int verticalLayer = 9;
	private static int GUIlayer = 10;
	/// <summary>
	/// Names of body pivots handed out, one per pickup, by getNextPivotPoint.
	/// </summary>
	private Queue<string> attachments;
	
	// jumping
	private float jumpSpeed = 43;
	
	// orientation related data
	private Orientation orientation = Orientation.up;
	/// <summary>
	/// If orientation differs from this value, FixedUpdate ends the jump and restores layer
	/// collisions.
	/// </summary>
	private Orientation orientationWhenJumped = Orientation.up;
	/// <summary>
	/// Magnitude of Physics.gravity, which UpdateOrientation points along groundDirection.
	/// </summary>
	private float gravity = 108.1f;
	private Vector3 groundDirection = Vector3.down;
	private Vector3 jumpDirection = Vector3.up;
	
	// drag
	// stats!
	private float dragStartVelocity = 70f;
	/// <summary>
	/// Drag ramps from originalDrag up to maxDrag as speed rises from dragStartVelocity to
	/// dragMaxVelocity, and speed is clamped at maxVelocity.
	/// </summary>
	private float dragMaxVelocity = 120f;
	private float maxVelocity = 120f;
	private float maxDrag = 4.5f;
	/// <summary>
	/// Sphere radius scaled by the y scale only; it is used as the ray length and to spread the
	/// rays.
	/// </summary>
	private float radius;
	private float phoneAngle;
	private InputController inputController;
	
	// Initial caching for performance purpose
	private float originalDrag;
	private Rigidbody rb;
	private float sqrDragStartVelocity;		//dragStartVelocity * dragStartVelocity;
	private float sqrDragVelocityRange;		//dragMaxVelocity * dragMaxVelocity - dragStartVelocity * dragStartVelocity;
	private float sqrMaxVelocity;			//maxVelocity * maxVelocity;
	/// <summary>
	/// Once set, FixedUpdate applies no drag, gravity turning, ground checks or input force.
	/// </summary>
	private	bool isDeath = false;

	private SoundPlayer soundPlayer;

	/// <summary>
	/// Set by Jump and cleared on landing or an orientation change. While it is set, input force
	/// acts only across the jump axis.
	/// </summary>
	private bool jumping;
	
	void Start()
	{
		// Applies globally: the default layer never collides with layer 10.
		Physics.IgnoreLayerCollision(0, GUIlayer, true);
		
		this.inputController = Camera.main.GetComponent<InputController>();
		// Registering switches InputController into play mode: hidden cursor, mouse X rotation and
		// camera follow.
		this.inputController.RegisterHero(this);
		// Needs inputController, which is assigned above.
		this.UpdateOrientation();
		// No jump is allowed during the first 10 physics steps.
		this.jumpColliderDisableDelay = 10;
		
		// The cast throws unless the collider is a SphereCollider.
		SphereCollider sphere = (SphereCollider)collider;
		this.radius = sphere.radius * transform.localScale.y;
		
		// Caching initial values
		originalDrag = rigidbody.drag;
		rb = rigidbody;
		sqrDragStartVelocity = dragStartVelocity * dragStartVelocity;
		// With the defaults this is 120² − 70² = 14400 − 4900 = 9500.
		sqrDragVelocityRange = dragMaxVelocity * dragMaxVelocity - sqrDragStartVelocity;
		sqrMaxVelocity = maxVelocity * maxVelocity;

		GameObject scrObj = GameObject.Find("soundManager");
		this.soundPlayer = scrObj.GetComponent<SoundPlayer>();
		if (this.soundPlayer == null) {
			Debug.LogError("No sound manager found...");
		}
		
		// Pickups attach in this order: head, right arm, right leg, left leg, left arm.
		this.attachments = new Queue<string>();
		this.attachments.Enqueue("pivotHead");
		this.attachments.Enqueue("pivotArmRight");
		this.attachments.Enqueue("pivotLegRight");
		this.attachments.Enqueue("pivotLegLeft");
		this.attachments.Enqueue("pivotArmLeft");
	}

	public void SetIsDeath ()
	{
		this.isDeath = true;
	}

	public bool IsDeath()
	{
		return this.isDeath;
	}


	public void Jump()
	{
		// The delay of 2 set here blocks both another jump and the landing check for two physics
		// steps after takeoff.
		if (this.isGrounded && this.jumpColliderDisableDelay < 1)
		{
			this.soundPlayer.PlayJumpSound();
			this.jumpColliderDisableDelay = 2;
			// VelocityChange adds 43 units/s along jumpDirection regardless of mass.
			this.rigidbody.AddForce(this.jumpDirection * this.jumpSpeed, ForceMode.VelocityChange);
			if (this.orientation == Orientation.up || this.orientation == Orientation.down)
			{
				Physics.IgnoreLayerCollision(0, horizontalLayer, true);
			}else {
				Physics.IgnoreLayerCollision(0, verticalLayer, true);
			}
			this.orientationWhenJumped = orientation;
			this.animation.Play();
			this.jumping = true;
		}
	}
	
	/// <summary>
	/// Splits the angle into bands. Beyond 135° is up with gravity −y, within 45° is down with
	/// gravity +y, and the rest is left if the angle is negative (gravity +x) or right if positive
	/// (gravity −x). For example, the starting mouse angle π gives up, and −π/2 gives left.
	/// </summary>
	private void UpdateOrientation()
	{
		this.phoneAngle = this.inputController.GetPhoneAngle();
		if (Mathf.Abs(this.phoneAngle) > Mathf.PI * .75f)
		{
			groundDirection = Vector3.down;
			jumpDirection = Vector3.up;
			orientation = Orientation.up;
			Physics.gravity = new Vector3(0, -gravity, 0);
		}else if (Mathf.Abs(this.phoneAngle) < Mathf.PI * .25f) {
			groundDirection = Vector3.up;
			jumpDirection = Vector3.down;
			orientation = Orientation.down;
			Physics.gravity = new Vector3(0, gravity, 0);
		}else if (this.phoneAngle < 0) {
			groundDirection = Vector3.right;
			jumpDirection = Vector3.left;
			orientation = Orientation.left;
			Physics.gravity = new Vector3(gravity, 0, 0);
		}else {
			groundDirection = Vector3.left;
			jumpDirection = Vector3.right;
			orientation = Orientation.right;
			Physics.gravity = new Vector3(-gravity, 0, 0);
		}
	}
	
	private void FixedUpdate()
	{
		if (!this.isDeath)
		{
			if (this.jumpColliderDisableDelay > 0)
			{
				// The decrement happens first, so a delay of 2 set by Jump reaches 0 two steps
				// later.
				this.jumpColliderDisableDelay--;
			}
			
			// Cache velocity
			Vector3 velocity = rb.velocity;
			float sqrMagnitude = velocity.sqrMagnitude;
			
			// drag experiment, most incomplete!
			if (sqrMagnitude > sqrDragStartVelocity)
			{
				// The ramp uses squared speed. At speed 95, sqr is 9025, and (9025 − 4900) / 9500
				// ≈ 0.43, so drag sits 43% of the way from originalDrag to 4.5.
				rigidbody.drag = Mathf.Lerp(originalDrag, maxDrag, Mathf.Clamp01((sqrMagnitude - sqrDragStartVelocity) / sqrDragVelocityRange));
				if (sqrMagnitude > sqrMaxVelocity)
				{
					// Keeps direction and rescales the magnitude to exactly 120.
					rb.velocity = velocity.normalized * maxVelocity;
				}
			}else {
				rb.drag = originalDrag;
			}
			
			// update orientation
			this.UpdateOrientation();
			
			// figure out if hero is going up
			if (this.jumping && this.jumpColliderDisableDelay < 1)
			{
				// Keeps only the velocity component along the jump axis. Its normalized form
				// equals jumpDirection only when that component points the jump way; a zero
				// component normalizes to zero and counts as not rising.
				Vector3 velocityDirection = this.rigidbody.velocity;
				velocityDirection.z = 0;
				if (this.orientation == Orientation.up || this.orientation == Orientation.down)
				{
					velocityDirection.x = 0;
				}else {
					velocityDirection.y = 0;
				}
				velocityDirection = velocityDirection.normalized;
				if (velocityDirection == this.jumpDirection)
				{
					this.isJumpingUp = true;
				}else {
					this.isJumpingUp = false;
				}
			}
			
			// figure out if the hero is on the ground
			this.isGrounded = false;
			if (!this.isJumpingUp)
			{
				for (int i = 0; i < 5; i++)
				{
					// Five rays spread across the ball width, 0.05 in from each edge; e.g. radius
					// 1 gives offsets -0.95 to 0.95.
					float position = (i * (radius * 2 - 0.1f) / 4) - (radius - 0.05f);
					if (this.orientation == Orientation.up || this.orientation == Orientation.down)
					{
						// Casts from the center, offset sideways, along groundDirection with
						// length equal to the radius. The loop stops at the first hit.
						this.isGrounded = this.isGrounded || Physics.Raycast(new Vector3(transform.position.x + position, transform.position.y, transform.position.z), this.groundDirection, radius);
					}else {
						this.isGrounded = this.isGrounded || Physics.Raycast(new Vector3(transform.position.x, transform.position.y + position, transform.position.z), this.groundDirection, radius);
					}
					if (this.isGrounded)
						break;
				}
			}
			// Also runs on ordinary grounded steps, where it simply keeps both layers colliding.
			if ((this.isGrounded && this.jumpColliderDisableDelay < 1) || this.orientation != this.orientationWhenJumped)
			{
				Physics.IgnoreLayerCollision(0, horizontalLayer, false);
				Physics.IgnoreLayerCollision(0, verticalLayer, false);
				this.jumping = false;
				this.isJumpingUp = false;
			}
			
			// figure out user input
			float angle = this.inputController.GetPhoneAngle();
			// Unit vector from the angle. π gives (0, −1, 0), matching gravity in the up
			// orientation. Tilting away from a band's center adds a sideways part; for example,
			// 0.9π gives x ≈ −0.31.
			Vector3 inputDir = new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle), 0);
			if (this.jumping)
			{
				// Drops the component along the jump axis so that, mid-jump, input only steers
				// sideways.
				if (this.orientation == Orientation.down || this.orientation == Orientation.up)
				{
					inputDir.y = 0;
				}else {
					inputDir.x = 0;
				}
			}
			
			// normalize if needed
			if (inputDir.sqrMagnitude > 1)
			{
				inputDir.Normalize();
			}
			
			// actually apply the input
			this.rigidbody.AddForce(inputDir * this.force, ForceMode.Force);
		}
	}
	
	private void OnDrawGizmos()
	{
		// Green when the last physics step found ground, red otherwise.
		Gizmos.color = this.isGrounded ? Color.green : Color.red;
		for (int i = 0; i < 5 + 1; i++)
		{
			// Six lines are drawn. With radius 1, they run from −0.95 to 0.95 in steps of 0.38.
			float position = (i * (this.radius - 0.05f) * 2 / 5) - (this.radius - 0.05f);
			if (this.orientation == Orientation.up || this.orientation == Orientation.down)
			{
				
				Vector3 pos = new Vector3(transform.position.x + position, transform.position.y, transform.position.z);
				Gizmos.DrawLine(pos, pos + groundDirection * this.radius);
			}else {
				Vector3 pos = new Vector3(transform.position.x, transform.position.y + position, transform.position.z);
				Gizmos.DrawLine(pos, pos + groundDirection * this.radius);
			}
		}
	}

	/// <summary>
	/// Each call consumes one name. After five calls it returns null, and GameObject.Find also
	/// returns null when no active object has that name.
	/// </summary>
	public GameObject getNextPivotPoint() {
		if (this.attachments.Count > 0) {
			string pivotName = this.attachments.Dequeue();
			return GameObject.Find(pivotName);
		} else {
			return null;
		}
	}
}
