/*
 * Grows the sonar object from zero by 0.05 per axis each frame and resets it once x reaches 5,
 * about every 100 frames.
 */
using UnityEngine;

public class SonarController : MonoBehaviour {
    public GameObject sonar;
	void Start () {
        sonar.transform.localScale=Vector3.zero;
	}
	
	void Update () {
        sonar.transform.localScale+=new Vector3(0.05f,0.05f,0.05f);
        if(sonar.transform.localScale.x>=5)
        {
            sonar.transform.localScale = Vector3.zero;
        } 
        
	}
}
