using UnityEngine;

public class BikeController : MonoBehaviour {

	public int accel; //accelerartion 
	public WheelCollider frontWheel;  
	public WheelCollider rearWheel; 
	public int steer;  
	public float lowSpeedSteerAngle = 10f;  
	public float highSpeedSteerAngle = 1f;  
	public float currentSpeed;  
	public float lowestSteerAtSpeed = 50f; 
	public float currentSteerAngle; 
	public bool isCrashed; 
	public int crashedInt;
	public float crashedTime; 
	public int tempVar; //temporary int variable, usefull for debbuging. 
	
	void Start(){
		tempVar = 0;

		GetComponent<Animation>().CrossFade("mount-bike");
		GetComponent<Rigidbody>().centerOfMass = new Vector3 (0, -3, 0);	
		crashedInt = 1;
		crashedTime = 25;
		isCrashed = false;

		accel = 0;
		steer = 0;
	}
	
	
	void Update (){
		//fix the z axis of the BIKE, up to 110 and below -110  
		if (transform.localEulerAngles.z > 70) {
			if (transform.localEulerAngles.z < 110) 
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 70);
		}
		
		if (transform.localEulerAngles.z > 250) {
			if (transform.localEulerAngles.z < 290) 
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -70);
		}
		
		
		//the BIKE acceleration & brake (+ idle if 0) 
		if (accel == 1) 
			rearWheel.motorTorque = -2000;  //an exsisting variable becomes accel. 
		else if (accel == -1) 
			rearWheel.motorTorque = +500; 
		else if (accel == 0) {
			rearWheel.motorTorque = 0;
		}
		
		
		//the BIKE steering (+ straight if 0) 
		if (currentSpeed > 0 && currentSpeed < 20)  
			currentSteerAngle = 10; 
		else if (currentSpeed > 19 && currentSpeed < 40)  
			currentSteerAngle = 8; 
		else if (currentSpeed > 39 && currentSpeed < 70)  
			currentSteerAngle = 6;  
		else if (currentSpeed > 69)  
			currentSteerAngle = 4; 
		
		// Steer angle drops from 10 to 4 as speed rises. At speed 0 or below no band matches, so
		// the last value is kept.
		if (steer == 1) {
			tempVar = 1;   //notify that the BIKE is steering Right.            

			frontWheel.steerAngle = steer * currentSteerAngle;
			
			//selects the "drive-right" animation of the BIKE, and the rate of the animation in the CrossFade (0.5f) 
			GetComponent<Animation>()["drive-right"].wrapMode = WrapMode.Loop;
			GetComponent<Animation>().CrossFade("drive-right", 0.5f);
		} 
		
		else if (steer == -1) {
			tempVar = 2;   //notify that the BIKE is steering Left. 

			frontWheel.steerAngle = steer * currentSteerAngle;
			
			//selects the "drive-left" animation of the BIKE, and the rate of the animation in the CrossFade (0.5f) 
			GetComponent<Animation>()["drive-left"].wrapMode = WrapMode.Loop;
			GetComponent<Animation>().CrossFade("drive-left", 0.5f);
		} 
		
		else if (steer == 0) {
			frontWheel.steerAngle = 0;      //notify the BIKE's tire angle is 0. 

			// Default wrap lets a steering clip finish instead of looping once the bike runs
			// straight.
			GetComponent<Animation>()["drive-left"].wrapMode = WrapMode.Default;
			GetComponent<Animation>()["drive-right"].wrapMode = WrapMode.Default;
		}
		
		//check the BIKE is crashed or not. 
		if (isCrashed == false) {
			
			//active Idle state 
			if (currentSpeed < 1 && accel == 0){ 
				GetComponent<Animation>().CrossFade("Idle-b");
			}
			
			//active Acceleration state 
			if (currentSpeed > 0 && currentSpeed < 2 && accel == 1){
				GetComponent<Animation>().CrossFade("drive-start");
			}
			
			//the animation was requsting on loop. Steering animation can interrupt. 
			else if (currentSpeed > 1 && accel == 1 || currentSpeed > 1 && accel == -1 || currentSpeed > 1) {
				// drive-loop is only requested when no steering or kick clip is playing, so those
				// clips are not cut off.
				if (!GetComponent<Animation>().IsPlaying("drive-left") && !GetComponent<Animation>().IsPlaying("drive-right") &&
				    !GetComponent<Animation>().IsPlaying("drive-kick1") && !GetComponent<Animation>().IsPlaying("drive-kick2")) {
					
					//selects the "drive-loop" animation of the BIKE. 
					GetComponent<Animation>().CrossFade("drive-loop");}
			}
			
			//active Red state 
			else if (currentSpeed < 2 && currentSpeed > -1 && accel == -1){
				GetComponent<Animation>().CrossFade("drive-end");
			}
			
			//active Brake state 
			else if (currentSpeed < -1 && accel == -1 || currentSpeed < -1 ) {
				GetComponent<Animation>().CrossFade("backwards");
			}
		}
		
		else                 //if the BIKE is crash - do a crash loop. 
		{
			// crashedInt makes the crash clip start once per crash instead of restarting every
			// frame. It goes back to 1 on recovery.
			if (crashedInt == 1) {
				crashedInt = 2;
				GetComponent<Animation>().CrossFade("crash");
			}
		}
		
		//if the BIKE turns over - notify the BIKE is crashed. 
		if (transform.localEulerAngles.z > 90) {
			// z between 90 and 270 means the bike has rolled past its side either way.
			if (transform.localEulerAngles.z < 270) 
				isCrashed = true;
		}
		
		//advanced definition to restart the BIKE if it flies. 
		if (isCrashed == true) {
			// 25 s countdown: the stand-up clip is requested from 15 s, 10 s in, and the state
			// clears at 0. If the bike is still over 90 degrees, the roll check sets it crashed
			// again and the count restarts.
			crashedTime = crashedTime - Time.deltaTime;  //count. 
			if (crashedTime < 15) 
				GetComponent<Animation>().CrossFade("drive-crash-standup");
			
			if (crashedTime < 0) {   // body of "advanced definition". 
				isCrashed = false;
				crashedInt = 1;
				crashedTime = 25;
			}		
		}
	}
	
	
	
	void FixedUpdate(){
		// Forward torque is negative, so forward rpm is negative and the -6 factor makes forward
		// speed positive. With radius 0.5 and rpm -100: -6*0.5*-100*60/1000 = 18.
		currentSpeed = -6f * rearWheel.radius * rearWheel.rpm * 60f / 1000f;  
		//calculate and apply the current speed. "6f" & "60f" & "1000f" sets for exact speed. 
		//currentSpeed is important - speed meter, sound control, vehicle speed control. 
	}  
	
	void OnCollisionEnter(Collision col){
		// Only building hits above speed 60 count as a crash.
		if(col.gameObject.tag == "Buildings" && currentSpeed > 60){
			isCrashed = true;
		}
	}
	
	
	//attack move - punch 
	public void Punch(){
		GetComponent<Animation>().CrossFade("drive-kick1");
	}
	
	//attack move - willie 
	public void Kick() {
		GetComponent<Animation>().CrossFade("drive-kick2");
	}
}
