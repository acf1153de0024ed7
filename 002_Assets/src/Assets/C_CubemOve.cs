using UnityEngine;

public class C_CubemOve : MonoBehaviour {

	public Vector3 Mover;
	public float speed;
	// Use this for initialization
	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {

		Vector3 pos = transform.position;
		
		// Scaling by deltaTime makes speed units per second, whatever the frame rate.
		pos += Mover * speed * Time.deltaTime;
		
		transform.position = pos;
	}
}
