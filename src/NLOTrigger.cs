/*
 * Lights activepoint while this object overlaps a collider named LCDPlane, and clears it on exit
 * or when the object is disabled. Once the object is more than 3 units from the world origin, it
 * stops its coroutines and destroys itself.
 */
using UnityEngine;

public class NLOTrigger : MonoBehaviour {
    public GameObject activepoint;
	void Start () {
	
	}
	
	void Update () {
        float distance=Vector3.Distance(this.transform.position,Vector3.zero);
        if(distance>3f)
        {
            StopAllCoroutines();
            Destroy(this.gameObject);
        }
	}

    void OnDisable()
    {
        activepoint.SetActive(false);
    }
    
    void OnTriggerStay(Collider other)
    {
        if(string.Equals(other.name,"LCDPlane"))
        {
            activepoint.SetActive(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(string.Equals(other.name,"LCDPlane"))
        {
            activepoint.SetActive(false);
        }
    }

}
