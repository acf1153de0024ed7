/*
 * Billboard: finds the object named MainCamera at start, then each frame points this object's
 * forward opposite the camera's forward, keeping world up.
 */
using UnityEngine;

public class C_FaceCamera : MonoBehaviour
{
    public Camera m_Camera;
    
    void Start ()
    {
        m_Camera = GameObject.Find("MainCamera").camera;
	}
	
	void Update ()
    {
        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.back, Vector3.up);
	}
}
