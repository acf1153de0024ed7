// Stand-in for UFPS: vp_FPSCamera (mouse look, field of view, shake, footstep bob and weapon switching of the player's camera).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a child of the player (the vp_FPSController). Each LateUpdate it turns its
/// angle by the mouse (Input axes "Mouse X"/"Mouse Y" times MouseSensitivity), turns the
/// player's body to the yaw and itself to yaw and pitch plus shake, and eases its
/// Camera's field of view towards RenderingFieldOfView. It calls BobStepCallback each
/// BobStepDistance metres the player walks on the ground. The weapons are its children
/// holding a vp_FPSWeapon, numbered from 1 in name order; SwitchWeapon shows one of them.
/// </summary>
public class vp_FPSCamera : vp_Component
{
	public delegate void BobStepDelegate();
	public delegate void WeaponSwitchDelegate();

	public Vector2 MouseSensitivity = new Vector2(5.0f, 5.0f);
	public bool MouseAcceleration = false;
	public float MouseAccelerationThreshold = 0.4f;
	public Vector2 RotationPitchLimit = new Vector2(90.0f, -90.0f);
	public float RenderingFieldOfView = 60.0f;
	public float RenderingZoomDamping = 0.2f;		// share of the way to the wanted field of view covered per 1/60 s
	public float ShakeSpeed = 0.0f;
	public Vector3 ShakeAmplitude = Vector3.zero;	// degrees of pitch, yaw and roll
	public float BobStepDistance = 1.6f;			// metres walked between two footsteps
	public float StartDelay = 0.5f;				// seconds the view is held after SetStartTimer

	public BobStepDelegate BobStepCallback;

	public Vector2 m_InitialRotation = Vector2.zero;	// yaw, pitch the view starts from

	protected float m_Yaw = 0.0f;
	protected float m_Pitch = 0.0f;
	protected float m_HoldViewUntil = -1.0f;
	protected Vector3 m_CurrentShake = Vector3.zero;
	protected Vector3 m_LastBodyPosition;
	protected bool m_HasLastBodyPosition = false;
	protected float m_BobDistance = 0.0f;

	protected List<GameObject> m_Weapons = new List<GameObject>();
	protected int m_CurrentWeaponID = 0;
	protected vp_FPSWeapon m_CurrentWeapon;
	protected vp_FPSShooter m_CurrentShooter;

	private static Perlin s_ShakeNoise;

	/// <summary>
	/// yaw (x) and pitch (y) of the view, in degrees. setting it also makes it the
	/// angle the view starts from.
	/// </summary>
	public Vector2 Angle
	{
		get { return new Vector2(m_Yaw, m_Pitch); }
		set
		{
			m_Yaw = value.x;
			m_Pitch = ClampPitch(value.y);
			m_InitialRotation = new Vector2(m_Yaw, m_Pitch);
		}
	}

	public List<GameObject> Weapons
	{
		get
		{
			if (m_Weapons.Count == 0)
				FindWeapons();
			return m_Weapons;
		}
	}

	public int CurrentWeaponID { get { return m_CurrentWeaponID; } }
	public vp_FPSWeapon CurrentWeapon { get { return m_CurrentWeapon; } }
	public vp_FPSShooter CurrentShooter { get { return m_CurrentShooter; } }

	protected virtual void Awake()
	{
		Vector3 angles = transform.eulerAngles;
		m_Yaw = angles.y;
		m_Pitch = ClampPitch(angles.x > 180.0f ? angles.x - 360.0f : angles.x);
		m_InitialRotation = new Vector2(m_Yaw, m_Pitch);
	}

	protected override void Start()
	{
		base.Start();
		FindWeapons();
		SnapZoom();
	}

	/// <summary>
	/// holds the view at its starting angle (ignoring the mouse) for StartDelay seconds.
	/// </summary>
	public void SetStartTimer()
	{
		m_HoldViewUntil = Time.time + StartDelay;
		m_HasLastBodyPosition = false;
	}

	/// <summary>
	/// sets the camera's field of view to RenderingFieldOfView at once.
	/// </summary>
	public void SnapZoom()
	{
		Camera view = GetComponent<Camera>();
		if (view != null)
			view.fieldOfView = RenderingFieldOfView;
	}

	protected virtual void LateUpdate()
	{
		float dt = Time.deltaTime;
		Transform body = transform.parent;

		if (Time.time < m_HoldViewUntil)
		{
			m_Yaw = m_InitialRotation.x;
			m_Pitch = ClampPitch(m_InitialRotation.y);
		}
		else
		{
			Vector2 mouse = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
			if (MouseAcceleration && mouse.magnitude > MouseAccelerationThreshold)
				mouse *= mouse.magnitude / MouseAccelerationThreshold;
			m_Yaw += mouse.x * MouseSensitivity.x;
			m_Pitch = ClampPitch(m_Pitch - mouse.y * MouseSensitivity.y);
		}
		m_Yaw = Mathf.Repeat(m_Yaw, 360.0f);

		UpdateShake();
		if (body != null)
			body.eulerAngles = new Vector3(0.0f, m_Yaw, 0.0f);
		transform.eulerAngles = new Vector3(m_Pitch + m_CurrentShake.x, m_Yaw + m_CurrentShake.y, m_CurrentShake.z);

		Camera view = GetComponent<Camera>();
		if (view != null)
		{
			float step = 1.0f - Mathf.Pow(1.0f - Mathf.Clamp01(RenderingZoomDamping), dt * 60.0f);
			view.fieldOfView = Mathf.Lerp(view.fieldOfView, RenderingFieldOfView, step);
		}

		UpdateBob(body);
	}

	private void UpdateShake()
	{
		if (ShakeSpeed <= 0.0f || ShakeAmplitude == Vector3.zero)
		{
			m_CurrentShake = Vector3.zero;
			return;
		}
		if (s_ShakeNoise == null)
			s_ShakeNoise = new Perlin(7919);
		float t = Time.time * ShakeSpeed;
		m_CurrentShake = new Vector3(
			s_ShakeNoise.Noise(t, 15.73f) * ShakeAmplitude.x,
			s_ShakeNoise.Noise(t, 63.94f) * ShakeAmplitude.y,
			s_ShakeNoise.Noise(t, 0.2f) * ShakeAmplitude.z);
	}

	/// <summary>
	/// counts the ground distance the player walks and calls BobStepCallback at each step.
	/// </summary>
	private void UpdateBob(Transform body)
	{
		if (body == null)
			return;
		Vector3 position = body.position;
		if (m_HasLastBodyPosition)
		{
			CharacterController controller = body.GetComponent<CharacterController>();
			bool grounded = controller == null || controller.isGrounded;
			Vector3 moved = position - m_LastBodyPosition;
			moved.y = 0.0f;
			if (grounded)
				m_BobDistance += moved.magnitude;
			if (BobStepDistance > 0.0f && m_BobDistance >= BobStepDistance)
			{
				m_BobDistance -= BobStepDistance * Mathf.Floor(m_BobDistance / BobStepDistance);
				if (BobStepCallback != null)
					BobStepCallback();
			}
		}
		m_LastBodyPosition = position;
		m_HasLastBodyPosition = true;
	}

	private float ClampPitch(float pitch)
	{
		return Mathf.Clamp(pitch, RotationPitchLimit.y, RotationPitchLimit.x);
	}

	private void FindWeapons()
	{
		m_Weapons.Clear();
		foreach (vp_FPSWeapon weapon in GetComponentsInChildren<vp_FPSWeapon>(true))
			if (!m_Weapons.Contains(weapon.gameObject))
				m_Weapons.Add(weapon.gameObject);
		m_Weapons.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
	}

	/// <summary>
	/// shows weapon 'weapon' (1 = the first in Weapons, 0 = none) and hides the others,
	/// then calls 'callback'.
	/// </summary>
	public void SwitchWeapon(int weapon, WeaponSwitchDelegate callback = null)
	{
		List<GameObject> weapons = Weapons;
		if (weapon < 0 || weapon > weapons.Count)
			return;
		for (int i = 0; i < weapons.Count; i++)
			if (weapons[i] != null)
				weapons[i].SetActive(i == weapon - 1);
		m_CurrentWeaponID = weapon;
		GameObject current = weapon > 0 ? weapons[weapon - 1] : null;
		m_CurrentWeapon = current != null ? current.GetComponent<vp_FPSWeapon>() : null;
		m_CurrentShooter = current != null ? current.GetComponent<vp_FPSShooter>() : null;
		if (callback != null)
			callback();
	}
}
