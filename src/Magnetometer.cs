/*
 * Rolls this object about z to follow the phone's sideways tilt. Slerp with a factor of 15 times
 * the frame time eases it there; at 60 fps each frame covers a quarter of the remaining angle.
 */
using UnityEngine;

public class Magnetometer : MonoBehaviour {

	void Start () {
        Input.compass.enabled = true;
        Input.location.Start();
	}
	
	// Update is called once per frame
	void Update () {
        float hypotenuse = Mathf.Sqrt(Mathf.Pow(Input.acceleration.y, 2) + Mathf.Pow(Input.acceleration.z, 2));
        float phoneVerticalAngle = Mathf.Atan2(Input.acceleration.x, hypotenuse);
        float zRotation = -phoneVerticalAngle * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0,0,zRotation), Time.deltaTime * 15f); 
	}
}
