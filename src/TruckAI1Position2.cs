/*
 * Moves a second truck toward the waypoints Truck2_WayPoint1 and Truck2_WayPoint2, smoothly
 * rotating toward the current one each frame. A numbered state, set by ReduceSpeed, TurningLeft,
 * TurningRight and EndTurning triggers, decides whether speed climbs or falls toward a random
 * target and which drive animation plays. Hitting a Truck2WayPoint trigger advances the target,
 * and after the last one the truck stops moving. Audio follows the Sound preference and the
 * game-over, level-completed and pause flags.
 */
using UnityEngine;
using System.Collections;

public class TruckAI1Position2 : MonoBehaviour {
	
	public int currentWayPoint;
	public float accelerate;
	public GameObject[] wayPts;
	public bool isStart;
	public int rand;
	public int state;
	public int ab;

	private float rotationSpeed = 5.0f;
	
	void Start () {
		
		ab = 1;
		isStart = true;
		state = 1;
		rand = 8;
		accelerate = 0.0f;
		currentWayPoint = 0;
		wayPts = new GameObject[2];

		for ( int i= 0 ; i < wayPts.Length ; i++){
			// The names run from 1, so index 0 looks up Truck2_WayPoint1.
			wayPts[i] = GameObject.Find("Truck2_WayPoint"+(i+1));
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// currentWayPoint reaches 2 after the second waypoint trigger, and walk would then index
		// past the array.
		if (currentWayPoint == wayPts.Length) {
		}else{
			
			walk();

		}
		if(isStart){
			if(state == 1){
				// Starting from 0 with rand 8, speed rises by 0.5 each frame and stops climbing at
				// 8.
				if(accelerate < rand){
					accelerate +=0.5f;
				}
			}else if(state == 2){
				if(!GetComponent<Animation>().IsPlaying("drive-loop")){
					GetComponent<Animation>().CrossFade("drive-loop",0.8f);
				}
				if(accelerate > rand){
					accelerate -=0.3f;
				}
			}else if(state == 3){
				
			}else if(state == 4){
				
			}else if(state == 5){
				
				if(!GetComponent<Animation>().IsPlaying("drive-loop")){
					GetComponent<Animation>().CrossFade("drive-loop",0.8f);
				}
				// After a turn, speed climbs by 0.4 per frame toward a target of 15 to 19, since
				// integer Random.Range excludes its upper bound.
				if(accelerate < rand){
					accelerate +=0.4f;
				}
			}else if(state == 6){
				if(accelerate < rand){
					accelerate -=0.8f;
					if(accelerate <1.0f){
						accelerate = 0.0f;
					}
				}
			}
		}

		if (PlayerPrefs.GetInt ("Sound") == 1) {
			GetComponent<AudioSource>().enabled = false;
		}else{
			GetComponent<AudioSource>().enabled = true;
		}
		
		if (GameObject.FindGameObjectWithTag ("ScriptObject").GetComponent<FunctionScript>().isGameOver || GameObject.FindGameObjectWithTag ("ScriptObject").GetComponent<FunctionScript>().isLevelCompleted || GameObject.FindGameObjectWithTag ("ScriptObject").GetComponent<FunctionScript>().isPause) {
			GetComponent<AudioSource>().enabled = false;
		}else{
			if (PlayerPrefs.GetInt ("Sound") == 1) {
				GetComponent<AudioSource>().enabled = false;
			}else{
				GetComponent<AudioSource>().enabled = true;
			}
		}
	}
	private void walk() {
		
		Quaternion rotation = Quaternion.LookRotation(wayPts[currentWayPoint].transform.position - transform.position);

        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationSpeed);

		Vector3 forward = wayPts [currentWayPoint].transform.position - this.transform.position;
		
		float forwardAmount =  Vector3.Dot(forward.normalized,transform.forward) ;

		// The dot term ranges from -1 to +1, so a truck still turning toward its waypoint moves
		// slower than one already facing it.
		float speed = accelerate + forwardAmount;

		transform.Translate(0, 0, Time.deltaTime*speed);

	}
	
	private void OnTriggerEnter(Collider collider)
	{
		// Only a Truck2WayPoint trigger advances this truck, and ab blocks a second advance until
		// Wait resets it one second later.
		if (collider.tag == "Truck2WayPoint" && ab == 1) {
			ab = 2;
			currentWayPoint++;
			StartCoroutine (Wait ());
		}
		if (collider.gameObject.tag == "ReduceSpeed") {
			rand = Random.Range(10,15);
			state = 2;
		}
		if (collider.gameObject.tag == "TurningLeft") {
			state = 3;
			// Turn triggers set a target of 5 to 9, which state 3 and state 4 leave unapplied
			// until EndTurning switches to state 5.
			rand = Random.Range(5,10);
			GetComponent<Animation>().CrossFade("drive-left",0.8f);
		}
		if (collider.gameObject.tag == "TurningRight") {
			state = 4;
			rand = Random.Range(5,10);
			GetComponent<Animation>().CrossFade("drive-right",0.8f);
		}
		if (collider.gameObject.tag == "EndTurning") {
			state = 5;
			rand =Random.Range(15,20);
		}
	}
	
	IEnumerator Wait(){
		yield return new WaitForSeconds(1.0f);
		ab = 1;
	}
}
