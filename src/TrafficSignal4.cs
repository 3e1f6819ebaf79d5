using UnityEngine;

/// <summary>
/// Runs a four-way junction. Posts i and i+4 form a pair, so AllSignalPost needs at least eight
/// entries. Each pair is green 25 s and yellow 5 s, so four pairs take 120 s per cycle.
/// </summary>
public class TrafficSignal4 : MonoBehaviour {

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
    /// <summary>
    /// Separate from TrafficSignal3's flag; shared by every TrafficSignal4 instance and cleared by
    /// each Start.
    /// </summary>
    public static bool is_character_moving = false;

    // Use this for initialization
    void Start () {

		currentSignal1 = currentSignal;
        is_character_moving = false;

    }

	// Update is called once per frame
	void Update () 
	{


        currentSignal1 = currentSignal;

        // The timer keeps running while all lights are red, so the cycle resumes where it was.
        if (is_character_moving)
        {
            for (int i = 0; i < 4; i++)
            {
                AllSignalPost[i].GetComponent<SignalPost>().SignalLight = Signal.Red;
                AllSignalPost[i + 4].GetComponent<SignalPost>().SignalLight = Signal.Red;
            }
        }
        else
        {
            //This loop will go through all the Signals and check what the current signal number is
            for (int i = 0; i < 4; i++)
            {
                // Only pairs 0 to 3 are visited, so currentSignal must stay in that range.
                if (currentSignal == i)
                {

                    AllSignalPost[i].GetComponent<SignalPost>().SignalLight = Signal.Green;

                    AllSignalPost[i + 4].GetComponent<SignalPost>().SignalLight = Signal.Green;

                }
                else
                {

                    AllSignalPost[i].GetComponent<SignalPost>().SignalLight = Signal.Red;

                    AllSignalPost[i + 4].GetComponent<SignalPost>().SignalLight = Signal.Red;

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
			// Must follow the loop, which sets the pair green again every frame; skipped while every
			// light is held red.
			if (!is_character_moving)
			{
				AllSignalPost[currentSignal].GetComponent<SignalPost>().SignalLight = Signal.Yellow; //MAIN SignalLight DISABLER

				AllSignalPost[currentSignal + 4].GetComponent<SignalPost>().SignalLight = Signal.Yellow; //MAIN SignalLight DISABLER
			}


            //Standard 5 sec timer. When it reaches 30 sec, each signal light
            //operates with its standard 5 sec timer
            //It is checked that if the current signal light have the highest number
            //then start from the intial signal light ELSE

			if (timer >= 30)
			{
				// With NumberOfSingal at 4 the order is 0, 1, 2, 3, 0. Resetting to 0 drops the
				// overshoot past 30 s.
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
