// Stand-in for UFPS: vp_FPSController (the player's motor: moves its CharacterController as it is told to walk and jump).
using UnityEngine;

/// <summary>
/// Each call to MoveForward/MoveBack/MoveLeft/MoveRight adds a direction (in the
/// player's own frame) for the next physics step; Jump sets an upward speed when the
/// controller stands on the ground. Each FixedUpdate the motor accelerates towards the
/// asked direction, damps its speed, applies gravity and moves the CharacterController.
/// States "Run" and "Crouch" come with presets that change the motor's values.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class vp_FPSController : vp_Component
{
	public float MotorAcceleration = 40.0f;			// metres per second squared while a direction is held
	public float MotorDamping = 10.0f;				// share of the speed lost per second
	public float MotorBackwardsSpeed = 0.65f;		// factor on backwards and sideways acceleration
	public float MotorAirSpeed = 0.35f;				// factor on acceleration while in the air
	public float MotorJumpForce = 5.0f;				// upward speed of a jump, metres per second
	public float PhysicsGravityModifier = 1.0f;		// factor on the 9.81 m/s² of gravity

	protected CharacterController m_CharacterController;
	protected Vector3 m_MoveInput = Vector3.zero;	// local direction asked for since the last step
	protected bool m_JumpAsked = false;
	protected Vector3 m_MotorThrottle = Vector3.zero;	// horizontal velocity, world frame
	protected float m_FallSpeed = 0.0f;				// vertical velocity

	protected virtual void Awake()
	{
		m_CharacterController = GetComponent<CharacterController>();
		if (m_CharacterController == null)
			m_CharacterController = gameObject.AddComponent<CharacterController>();
	}

	protected override void Start()
	{
		base.Start();
		AddDefaultPreset("Run", "MotorAcceleration", MotorAcceleration * 1.75f);
		AddDefaultPreset("Crouch", "MotorAcceleration", MotorAcceleration * 0.5f);
		AddDefaultPreset("Crouch", "MotorJumpForce", 0.0f);
	}

	/// <summary>
	/// gives a state a value for a field unless the scene already set one.
	/// </summary>
	private void AddDefaultPreset(string stateName, string field, object value)
	{
		vp_State state = GetState(stateName);
		if (state == null)
		{
			state = new vp_State(stateName);
			States.Add(state);
		}
		if (!state.Preset.ContainsKey(field))
			state.Preset[field] = value;
	}

	public void MoveForward() { m_MoveInput.z += 1.0f; }
	public void MoveBack() { m_MoveInput.z -= 1.0f; }
	public void MoveLeft() { m_MoveInput.x -= 1.0f; }
	public void MoveRight() { m_MoveInput.x += 1.0f; }

	public void Jump()
	{
		m_JumpAsked = true;
	}

	protected virtual void FixedUpdate()
	{
		if (m_CharacterController == null)
			return;
		float dt = Time.deltaTime;
		bool grounded = m_CharacterController.isGrounded;

		// accelerate towards the asked direction
		Vector3 input = m_MoveInput;
		if (input.z < 0.0f)
			input.z *= MotorBackwardsSpeed;
		input.x *= MotorBackwardsSpeed;
		if (input.magnitude > 1.0f)
			input = input.normalized;
		Vector3 direction = transform.TransformDirection(input);
		direction.y = 0.0f;
		float acceleration = MotorAcceleration * (grounded ? 1.0f : MotorAirSpeed);
		m_MotorThrottle += direction * (acceleration * dt);
		m_MotorThrottle *= Mathf.Max(0.0f, 1.0f - MotorDamping * dt);

		// fall, or jump from the ground
		if (grounded && m_FallSpeed < 0.0f)
			m_FallSpeed = -0.5f;		// keeps the controller pressed to the ground
		if (m_JumpAsked && grounded && MotorJumpForce > 0.0f)
			m_FallSpeed = MotorJumpForce;
		m_FallSpeed -= 9.81f * PhysicsGravityModifier * dt;

		m_CharacterController.Move(new Vector3(m_MotorThrottle.x, m_FallSpeed, m_MotorThrottle.z) * dt);

		m_MoveInput = Vector3.zero;
		m_JumpAsked = false;
	}
}
