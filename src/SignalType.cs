/// <summary>
/// Signals a SignalActor can show. GO to STOP are the primary set; the crosswalk sequences use
/// GO (3) as "WALK" and CAUTION (4) as "DON'T WALK". The TURN_ signals are the secondary (arrow) set.
/// </summary>
public enum SignalType
{
	NONE = 0,
	GO = 3,
	CAUTION,
	STOP,
	TURN_GO,
	TURN_CAUTION,
	TURN_STOP
}
