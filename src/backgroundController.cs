using UnityEngine;

public class backgroundController : MonoBehaviour {
    public GameObject backtextureandroid;
    public GameObject backtextureios;
    private WebCamTexture mCamera;
	void Start () {
		mCamera = new WebCamTexture();
		// The live camera feed becomes the Android background texture; the iOS background is
		// hidden.
		backtextureandroid.GetComponent<Renderer>().material.mainTexture=mCamera;
		mCamera.Play();
        backtextureios.SetActive(false);
	}

	// The phone's camera is let go with the scene.
	void OnDestroy () {
		mCamera.Stop();
	}
}
