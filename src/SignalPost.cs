/*
 * Each frame, the SignalLight value is turned into lamp materials: the matching lamp gets its On
 * material and the other two get their Off materials. TrafficSignal3 and TrafficSignal4 write
 * SignalLight on these posts, and the lamps change on the next Update.
 */
using UnityEngine;

public class SignalPost : MonoBehaviour {

	public Signal SignalLight;

	public Material GreenOff;
    public Material GreenOn;
    public Material YellowOff;
    public Material YellowOn;
    public Material RedOff;
    public Material RedOn;
    public GameObject GreenLight;
    public GameObject YellowLight;
    public GameObject RedLight;

    Vector3 source_position;

	// Use this for initialization
	void Start () { 

	}
	
	// Update is called once per frame
	void Update () 
	{
	// Green Signal
	if (SignalLight == Signal.Green)
	{
		// All three lamps are written in each branch, so no lamp keeps its On material from the
		// previous state.
		GreenLight.GetComponent<Renderer>().material = GreenOn;
		RedLight.GetComponent<Renderer>().material = RedOff;
		YellowLight.GetComponent<Renderer>().material = YellowOff;
	}

	// Yellow Signal
	if (SignalLight == Signal.Yellow)
	{
		
		GreenLight.GetComponent<Renderer>().material = GreenOff;
		RedLight.GetComponent<Renderer>().material = RedOff;
		YellowLight.GetComponent<Renderer>().material = YellowOn;
	}

	// Red Signal
	if (SignalLight == Signal.Red)
	{
		GreenLight.GetComponent<Renderer>().material = GreenOff;
		RedLight.GetComponent<Renderer>().material = RedOn;
		YellowLight.GetComponent<Renderer>().material = YellowOff;
	}
       
	}
}
