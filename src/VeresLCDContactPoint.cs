/*
 * Holds references to an NLO detector and to plato; its Start and Update do nothing.
 */
using UnityEngine;

public class VeresLCDContactPoint : MonoBehaviour {
    public GameObject NLODetector;
	public GameObject Plato;
	void Start () {
	}
	
	void Update () {
	}
}
