/*
 * Each frame, eases the camera toward the movecamera object's position with SmoothDamp and then
 * turns it to face the target.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    public GameObject mycamera;
    public GameObject target;
    public GameObject movecamera;
    public float smoothTime = 0.3F;
    private Vector3 velocity = Vector3.zero;

    void Start () {
    }

    // Update is called once per frame
    void Update () {
            mycamera.transform.position = Vector3.SmoothDamp(mycamera.transform.position, 
            		movecamera.transform.position, 
            		ref velocity, smoothTime);
    	// Aiming after the move keeps the target centred from the camera's new position.
    	mycamera.transform.LookAt(target.transform);
    }
}
