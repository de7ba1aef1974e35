/*
 * Sets the application's target frame rate from the fps field when this object wakes.
 */
using UnityEngine;

public class FPSAction : MonoBehaviour {
    public int fps = 60;
	void Awake () {
        Application.targetFrameRate=fps;
	}
}
