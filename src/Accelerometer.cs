/*
 * Tilts this object each frame to match the phone's gravity vector. The compass true heading is
 * subtracted from the z angle, and the heading is written to Status_Text when one is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Accelerometer : MonoBehaviour {
    public Text Status_Text;

    void Start () {
        Input.compass.enabled = true;
        Input.location.Start();
    }
    
    void Update () {
        float accelerometerAngle = Mathf.Atan2(Input.acceleration.z, Input.acceleration.y);
        float hypotenuse = Mathf.Sqrt(Mathf.Pow(Input.acceleration.y, 2) + Mathf.Pow(Input.acceleration.z, 2));
        // Sideways roll is the angle of gravity's x part against the length of its y-z part.
        // Because that length is never negative, the result stays within -90 to 90 degrees.
        float phoneVerticalAngle = Mathf.Atan2(Input.acceleration.x,hypotenuse);
        // The 90-degree offset moves the zero point of the forward tilt. For example, Atan2(0, -1)
        // is 180 degrees, so xRotation becomes 270.
        float xRotation = accelerometerAngle * Mathf.Rad2Deg + 90;
        float zRotation = -phoneVerticalAngle * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3 (xRotation, 0, zRotation-Input.compass.trueHeading);
        // Логирование
        if (Status_Text!=null)
        {
    	    Status_Text.text=Input.compass.trueHeading.ToString();
        }
    }
}
