/*
 * Turns incoming damage into a HUD direction marker and a fading camera shake. GotHit stores the
 * hit origin and strength and raises BeingHit. Update then starts MoveFromTo, and the lerping flag
 * stops a second coroutine from starting until the first one clears both flags.
 */
using UnityEngine;
using System.Collections;

public class C_DamageEffects : MonoBehaviour {

    public GameObject FPSCamera;

    public float time = 0.5f;
    public float xwob = 10;
    public float ywob = 10;
    public float zwob = 1;

    private bool BeingHit = false;
    private bool lerping = false;

    private Vector3 pointA;
    private Vector3 pointB;

    public bool UseImpactVector = false;
    private float damageStrength;

    public C_HudUiManager m_pHudUiManager;
	
	void Start () {
        m_pHudUiManager = GameObject.Find( "PlayerHud" ).GetComponent<C_HudUiManager>();
	}
	
	void Update () {
        if (BeingHit == true && lerping == false)
        {
            StartCoroutine(MoveFromTo(pointA, pointB, time));
        }
    }

    void GotHit(C_IncomingDamageInformation damageInfo)
    {
        pointA = damageInfo.Origin;
        damageStrength = damageInfo.DamageAmount;

        BeingHit = true;

        // This is the bearing of the origin in radians, measured from world +z toward +x, then
        // reduced by the player's yaw and wrapped into -π..π. Example: with yaw 90° and an origin
        // due +x, the result is π/2 − π/2 = 0, straight ahead.
        float angle = Mathf.Atan2(damageInfo.Origin.x - transform.position.x, damageInfo.Origin.z - transform.position.z);

        float rot = transform.eulerAngles.y;
        rot *= Mathf.Deg2Rad;
        if (rot > Mathf.PI)
        {
            rot -= 2 * Mathf.PI;
        }

        angle -= rot;
        if (angle > Mathf.PI)
        {
            angle -= 2 * Mathf.PI;
        }
        else if (angle < -Mathf.PI)
        {
            angle += 2 * Mathf.PI;
        }

        m_pHudUiManager.ShowImpact(angle, damageStrength);
    }

    IEnumerator MoveFromTo(Vector3 pointA, Vector3 pointB, float time)
    {
        lerping = true;

        vp_FPSCamera FpsCamera = FPSCamera.GetComponent("vp_FPSCamera") as vp_FPSCamera;
        FpsCamera.ShakeSpeed = 1;
        float camerashake = damageStrength;

        // Strength is capped at 20, so with the default xwob of 10 the starting x amplitude is at
        // most 200.
        if (camerashake > 20)
            camerashake = 20;

        Debug.Log("Startig Camera Wobble");

        float t = 0f;
        while (t < 1)
        {
            // t runs from 0 to 1 over time seconds while the amplitude is lerped toward zero;
            // pointA is recomputed from the wobble settings unless UseImpactVector keeps the hit
            // origin.
            t += Time.deltaTime / time;

            if (UseImpactVector == false)
            {
                pointA.x = xwob * camerashake;
                pointA.y = ywob * camerashake;
                pointA.z = zwob * (camerashake / 2);
            }

            pointB = Vector3.zero;

            FpsCamera.ShakeAmplitude = Vector3.Lerp(pointA, pointB, t);

            yield return 0;
        }

        BeingHit = false;
        lerping = false;
    }
}
