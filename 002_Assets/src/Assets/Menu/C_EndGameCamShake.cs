/*
 * Shakes the camera for about seven seconds each time the object is enabled: Shake records the
 * resting pose and sets a deadline, then Update builds the intensity up, jitters around that pose,
 * and stops.
 */
using UnityEngine;

public class C_EndGameCamShake : MonoBehaviour {

	private Vector3 originPosition;
	private Quaternion originRotation;
	public float shake_decay;
	public float shake_intensity;
	public float m_ShakeTimer;
	
	void OnEnable(){
		Shake();
	}

	void Update(){
		// Intensity grows only from one to five seconds after enabling (deadline minus 6 up to
		// deadline minus 2), by 0.01 per second, so it reaches about 0.04 and then holds until the
		// deadline.
		if(Time.time <= m_ShakeTimer - 2 && Time.time > m_ShakeTimer - 6 && shake_intensity < 0.2f)
			shake_intensity+= shake_decay*Time.deltaTime;
		if(Time.time > m_ShakeTimer){			
			shake_intensity = 0;			
		}
		
		if(shake_intensity > 0){
			transform.position = originPosition+Random.insideUnitSphere*shake_intensity;
			transform.rotation = new Quaternion(
				originRotation.x+Random.Range(-shake_intensity,shake_intensity)*.2f,
				originRotation.y+Random.Range(-shake_intensity,shake_intensity)*.2f,
				originRotation.z+Random.Range(-shake_intensity,shake_intensity)*.2f,
				originRotation.w+Random.Range(-shake_intensity,shake_intensity)*.2f);
		}
	}
	
	void Shake(){
		originPosition = transform.position;
		originRotation = transform.rotation;
		shake_decay = 0.01f;
		shake_intensity = 0;
		m_ShakeTimer = Time.time + 7;
	}
}
