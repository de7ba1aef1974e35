using UnityEngine;

// Shows a random artefact panel after a UFO is caught.
public class randartefact : MonoBehaviour {
    public GameObject[] artefacts; // the artefact panels
    static randartefact viewer; // the last one that showed an artefact

    void Update () {
        // A tap while an artefact is shown hides it, so the device answers again.
        if (viewElementsGUI()>0 && Input.GetMouseButtonDown(0))
        {
            foreach(GameObject item in artefacts) item.SetActive(false);
        }
    }

    public void viewArtifact()
    {
        viewer=this;
        artefacts[Random.Range(0,artefacts.Length)].SetActive(true);
    }

    // Shown panels; the device ignores taps while there are any.
    public static int viewElementsGUI()
    {
        int count=0;
        if (viewer)
        {
            foreach(GameObject item in viewer.artefacts) if (item.activeSelf) count++;
        }
        return count;
    }
}
