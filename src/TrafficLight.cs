/*
 * A SignalActor that adds no behaviour of its own.
 */
using UnityEngine;

public class TrafficLight : SignalActor
{
    void Start() 
	{ 
	}

	public override void Update() 
	{
        base.Update();
	}
}
