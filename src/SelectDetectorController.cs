using UnityEngine;

public class SelectDetectorController : MonoBehaviour {
    public GameObject[] DetectorsList;
    public GameObject CenterWorldController;
    GameObject tempDetector;
	void Start () {
        // The last active detector in the list wins; with none active tempDetector stays null.
        foreach(GameObject detectorItem in DetectorsList)
        {
            if(detectorItem.activeSelf)
            {
                tempDetector=detectorItem;
            }
        }
        

        // Sets how many objects NLOController keeps alive; other names keep its default.
        switch(tempDetector ? tempDetector.name : null)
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
        int next=(System.Array.IndexOf(DetectorsList,tempDetector)+1)%DetectorsList.Length;
        if(tempDetector) tempDetector.SetActive(false);
        DetectorsList[next].SetActive(true);
        Start();
    }
}
