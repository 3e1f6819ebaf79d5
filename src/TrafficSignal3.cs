using UnityEngine;

/// <summary>
/// Runs a three-way junction. Posts i and i+3 form a pair that always shows the same light, so
/// AllSignalPost needs at least six entries. Each pair is green 25 s and yellow 5 s, so three pairs
/// take 90 s per cycle.
/// </summary>
public class TrafficSignal3 : MonoBehaviour {

	//This public variable is for setting how many signals there are in the cycle, this number decides after which signal the cycle starts again
	public int NumberOfSingal;

	//Array with all of the Signal Light Posts - Red/Yellow/Green
	public GameObject[] AllSignalPost;

	//This will hold the number assigned to the current signal (lightSignal that is currently Green)
	public int currentSignal;

	// this will just help us to monitor the current singal
	public int currentSignal1;

	//Timer for Starting the Duration and Starting the next signal
	public float timer;

	//Total number of signal posts in the array
	public int totalSignals;

	/// <summary>
	/// Shared by every TrafficSignal3 instance, and each instance's Start clears it.
	/// </summary>
	public static bool is_character_moving = false;

	// Use this for initialization
	void Start () {

		currentSignal1 = currentSignal;
		//This is the number how many signals we have in total (how many lights)
		totalSignals = AllSignalPost.Length;
        is_character_moving = false;
	}

	// Update is called once per frame
	void Update () 
	{


        currentSignal1 = currentSignal;

        // The timer below keeps running while every light is red, so the cycle resumes at the
        // phase it reached.
        if (is_character_moving)
        {
            for (int i = 0; i < 3; i++)
            {
                AllSignalPost[i].GetComponent<SignalPost>().SignalLight = Signal.Red;
                AllSignalPost[i + 3].GetComponent<SignalPost>().SignalLight = Signal.Red;
            }
        }
        else
        {
            //This loop will go through all the Signals and check what the current signal number is
            for (int i = 0; i < 3; i++)
            {
                // Only pairs 0 to 2 are visited, so currentSignal must stay in that range for a
                // pair to turn green.
                if (currentSignal == i)
                {

                    AllSignalPost[i].GetComponent<SignalPost>().SignalLight = Signal.Green;

                    AllSignalPost[i + 3].GetComponent<SignalPost>().SignalLight = Signal.Green;

                }
                else
                {

                    AllSignalPost[i].GetComponent<SignalPost>().SignalLight = Signal.Red;

                    AllSignalPost[i + 3].GetComponent<SignalPost>().SignalLight = Signal.Red;

                }
            }
        }

		//timer increasing booster
        timer += Time.deltaTime;

		//SOMETHING REALLY hIGHT(25 sec), which is our pausing timer
		//This timer will wait for 25 sec, each time the time is called,
		//and then in that 25 sec, the SignalLight singal (current Signal Light from the parameter)
		//goes Yellow		
		if (timer >= 25)
		{
			// This must come after the loop, which sets the pair green again every frame; from 25
			// s on this overrides it to yellow, unless every light is held red.
			if (!is_character_moving)
			{
				AllSignalPost[currentSignal].GetComponent<SignalPost>().SignalLight = Signal.Yellow; //MAIN SignalLight DISABLER

				AllSignalPost[currentSignal+3].GetComponent<SignalPost>().SignalLight = Signal.Yellow; //MAIN SignalLight DISABLER
			}

            //Standard 5 sec timer. When it reaches 30 sec, each signal light
            //operates with its standard 5 sec timer
            //It is checked that if the current signal light have the highest number
            //then start from the intial signal light ELSE

            
            if (timer >= 30)
			{
				// With NumberOfSingal at 3 the order is 0, 1, 2, 0. The timer is reset to 0, not
				// reduced by 30, so the last frame's overshoot is dropped: 30.02 becomes 0.
				if (currentSignal == NumberOfSingal-1)//NumberOfSingal IS SIGNAL LIGHS MAXIMUM
				{
					currentSignal = 0;

				}else{
					currentSignal++;
				}
				//Reset the timer to start from 0 again and operate a full cycle again
				timer = 0;
			}
		}





	}
}
