/*
 * Each frame, turns this object about its y axis by the negated compass true heading, keeping its
 * current x and z angles.
 */
using UnityEngine;

public class CompasWorld : MonoBehaviour {

	void Start () {
        Input.compass.enabled = true;
        Input.location.Start();
	}
	
	void Update () {
        transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, -Input.compass.trueHeading, this.transform.eulerAngles.z);
	}
}
