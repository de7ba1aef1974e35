using UnityEngine;

public class SelectDetectorController : MonoBehaviour {
    public GameObject[] DetectorsList;
    public GameObject CenterWorldController;
    GameObject activeDetector;
	void Start () {
        // The last active detector in the list wins; with none active activeDetector stays null.
        foreach(GameObject detectorItem in DetectorsList)
        {
            if(detectorItem.activeSelf)
            {
                activeDetector=detectorItem;
            }
        }
        

        // Sets how many objects NLOController keeps alive; other names keep its default.
        switch(activeDetector ? activeDetector.name : null)
        {
		case "Blink":
		CenterWorldController.GetComponent<NLOController>().maxNLO=1;
            break;
		case "Medved":
		CenterWorldController.GetComponent<NLOController>().maxNLO=1;
            break;
		case "Svarog":
		CenterWorldController.GetComponent<NLOController>().maxNLO=5;
            break;
        }
	}
    
    public void selectDetectorCircle()
    {
        // The next detector in the list takes over; after the last, or with none on, comes the first.
        int next=(System.Array.IndexOf(DetectorsList,activeDetector)+1)%DetectorsList.Length;
        if(activeDetector) activeDetector.SetActive(false);
        DetectorsList[next].SetActive(true);
        Start();
    }
}
