/*
 * Points the detector's needle at the nearest child of listobjects. The detector's first child is
 * shown only while at least one of those children is active. Start hides that first child once.
 * Update then scans every child each frame and turns the needle to the nearest one's yaw, snapped
 * to 15-degree steps and turned half around.
 */
using UnityEngine;

public class DetectorController : MonoBehaviour {
    public GameObject detector;
    public GameObject blink;
    public GameObject listobjects;
    GameObject child;
    void Start () {
        child = detector.transform.GetChild(0).gameObject;
        child.SetActive(false);
    }
    
    void Update () {
        if (listobjects.transform.childCount>0)
        {
            float distn = Vector3.Distance(this.transform.position, listobjects.transform.GetChild(0).transform.position);
            Vector3 SpostObject = listobjects.transform.GetChild(0).transform.position;
            bool existsObject = false;
            foreach(Transform curObject in listobjects.transform)
            {
                if(curObject.gameObject.activeSelf)
                {
                    existsObject=true;
                }
                float dist=Vector3.Distance(this.transform.position, curObject.position);
                // Inactive children still take part in the nearest search. Because the test uses
                // >=, a later child at the same distance replaces an earlier one.
                if(distn>=dist)
                {
                    distn=dist;
                    SpostObject=curObject.position;
                }
            }

            if(existsObject)
            {
                child.SetActive(true);
            }
            else
            {
                child.SetActive(false);
            }
            
           Quaternion rot = Quaternion.LookRotation(SpostObject-this.transform.position, Vector3.forward);
            rot.x=0;
            rot.z=0;
            // Only the yaw survives. For example, 52.6 rounds to 53, integer division by 15 gives
            // 3, and the needle turns to 45 + 180 = 225 degrees.
            rot.eulerAngles=new Vector3(0,snapPos(rot.eulerAngles.y,15)+180,0);
            detector.transform.localRotation=rot;
        }
        else
        {
            child.SetActive(false);
        }

    }
    private float snapPos(float notsnap, int step)
    {
        // Rounding comes first, then integer division drops the remainder. So 29.6 gives 30/15*15
        // = 30, while 29.4 gives 29/15*15 = 15.
        int work=Mathf.RoundToInt(notsnap)/step;
        return work*step;
    }
}
