/*
 * Keeps plato stocked with up to maxNLO children. In any frame with too few, it makes one hidden
 * PrefNLO copy under plato at a random spot and shows it five seconds later. Hidden copies already
 * count as children, so a second copy is added only in a later frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class NLOController : MonoBehaviour {
    public GameObject plato; // объект с которым работают
    public GameObject PrefNLO;
    public int maxNLO=1;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
       {
           if(plato.transform.childCount<maxNLO)
            {
                GameObject respawnNLO = Object.Instantiate(PrefNLO , Vector3.zero,this.transform.rotation);
                respawnNLO.SetActive(false);
                respawnNLO.transform.parent=plato.transform;
                // Integer Random.Range gives -20 to 19, so each shift runs from -2.0 to 1.9 in
                // steps of 0.1. Any value up to 1 is raised by 1, so -0.5 becomes 0.5 and 1.0
                // becomes 2.0. Each axis ends between -1.0 and 2.0 in world space.
                float xshift = Random.Range(-20,20)/10f;
                float zshift = Random.Range(-20,20)/10f;
                respawnNLO.transform.position = new Vector3(xshift<=1 ? xshift+1:xshift,0f, zshift<=1 ? zshift+1:zshift);
                StartCoroutine("viewNLO", respawnNLO);
            }
       }
	}
    
    
             // Появление НЛО
    IEnumerator viewNLO(GameObject respawnNLO)
    {
        yield return new WaitForSeconds(5);
        // The copy may be destroyed during the wait; in that case nothing is shown.
        if(respawnNLO)
        {
            respawnNLO.SetActive(true);
        }

    }    
}
