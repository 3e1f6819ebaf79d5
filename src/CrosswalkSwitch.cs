/*
 * Has Start and Update hooks whose bodies are empty.
 */
using UnityEngine;

public class CrosswalkSwitch : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
