/*
 * Classifies signal types: GO, CAUTION and STOP are primary, the three TURN_ values are turns, and
 * an active turn is TURN_GO, or TURN_CAUTION when caution turns are not omitted.
 */
using UnityEngine;

public class SignalUtils
{
	public static bool IsPrimary(SignalType signal)
	{
		return (signal == SignalType.GO || signal == SignalType.CAUTION || signal == SignalType.STOP);
	}

	public static bool IsTurn(SignalType signal)
	{
		return (signal == SignalType.TURN_GO || signal == SignalType.TURN_CAUTION || signal == SignalType.TURN_STOP);
	}

    public static bool IsActiveTurn(SignalType signal, bool omitCautionTurn)
    {
        return (signal == SignalType.TURN_GO || (signal == SignalType.TURN_CAUTION && !omitCautionTurn));
    }
}
