/*
 * Drains the health value held by the FunctionScript on the "ScriptObject"-tagged object: one
 * point per three-second timer cycle, 55 for entering a red signal's stop trigger and 40 for
 * hitting road props or traffic, while entering a "LevelCol" trigger starts that script's
 * completion coroutine.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour {
    public int totalTrucks;
    public float timer;
    public int timerInt;
    public bool timeBool;
    public Signal signalLight;
	// Use this for initialization
	void Start () {
        timer = 3;
        timerInt = 1;

    }
	
	// Update is called once per frame
	void Update () {
        timer -= Time.deltaTime;
        // The window together with the timerInt flag makes the deduction fire once per cycle,
        // about 1.6 seconds after each reset.
        if ((timer > 1.0f) && (timer < 1.4f) && (timerInt == 1))
        {
            timerInt = 2;
            GameObject.FindGameObjectWithTag("ScriptObject").GetComponent<FunctionScript>().healthPower-=1;
        }

        if(timer<0)
        {
            // Resetting timerInt re-arms the deduction for the next cycle.
            timer = 3;
            timerInt = 1;
        }
	}

    void OnTriggerEnter(Collider col)
    {

        // The signal state is read from the SignalPost on the trigger's parent object.
        if ((col.gameObject.tag == "SignalStop") && (col.gameObject.transform.parent.gameObject.GetComponent<SignalPost>().SignalLight==Signal.Red))
        {
            Debug.Log("passed from red signal");
            GameObject.FindGameObjectWithTag("ScriptObject").GetComponent<FunctionScript>().healthPower -= 55;
            
        }
        if (col.gameObject.tag == "LevelCol")
        {
           StartCoroutine(GameObject.FindGameObjectWithTag("ScriptObject").GetComponent<FunctionScript>().WaitForGameCompleted());
        }
    }
    void OnCollisionEnter(Collision col)
    {

        //if collision is with road props or traffic
        if ((col.gameObject.tag == "RoadProps")||(col.gameObject.tag=="Traffic"))
        {
            GameObject.FindGameObjectWithTag("ScriptObject").GetComponent<FunctionScript>().healthPower -= 40;

        }
    }

 
}
