using UnityEngine;

public class CrosswalkLight : SignalActor {
	
	// Use this for initialization
	void Start () {
		// This sets the base field before the first shared update.
		_CautionFlashSecondaryOnly = false;
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
	}
}
