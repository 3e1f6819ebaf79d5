/*
 * Describes one step of a signal cycle: a duration, the primary and secondary signal for each of
 * the two groups A and B, and which groups the step applies to. SignalSequence uses its queries to
 * find phases by signal and group and to sum their times.
 */
using UnityEngine;


public class SignalPhase
{
	public float _Time;
	public SignalType _SignalPrimary_A = SignalType.STOP;
    public SignalType _SignalSecondary_A = SignalType.TURN_STOP;
    public SignalType _SignalPrimary_B = SignalType.STOP;
    public SignalType _SignalSecondary_B = SignalType.TURN_STOP;
    public SignalGroup _Groups = SignalGroup.BOTH;


    public SignalGroup GetGroupForSignal(SignalType signal)
    {
        SignalGroup result = SignalGroup.NONE;
        // Example: with A showing GO and B showing STOP over default TURN_STOP secondaries, GO
        // maps to GROUP_A, STOP to GROUP_B, TURN_STOP to BOTH and TURN_GO to NONE.
        bool isA = _SignalPrimary_A == signal || _SignalSecondary_A == signal;
        bool isB = _SignalPrimary_B == signal || _SignalSecondary_B == signal;
        if (isA && isB)
        {
            result = SignalGroup.BOTH;
        }
        else if (isA)
        {
            result = SignalGroup.GROUP_A;
        }
        else if (isB)
        {
            result = SignalGroup.GROUP_B;
        }
        return result;
    }

    public bool HasSignal(SignalType signal)
    {
        return GetGroupForSignal(signal) != SignalGroup.NONE;
    }

    public bool HasSignalForGroup(SignalType signal, SignalGroup group)
    {
        SignalGroup signalGroup = GetGroupForSignal(signal);
        // Asking for BOTH matches any group that shows the signal, and a signal both groups show
        // counts for either.
        return signalGroup == group || signalGroup != SignalGroup.NONE && (group == SignalGroup.BOTH || signalGroup == SignalGroup.BOTH);
    }

    public bool HasTurnSignal(bool omitCautionTurn = false)
    {
        // The primary slots are checked too, but IsActiveTurn accepts only TURN_GO and
        // TURN_CAUTION.
        return SignalUtils.IsActiveTurn(_SignalSecondary_A, omitCautionTurn) ||
            SignalUtils.IsActiveTurn(_SignalSecondary_B, omitCautionTurn) ||
            SignalUtils.IsActiveTurn(_SignalPrimary_A, omitCautionTurn) ||
            SignalUtils.IsActiveTurn(_SignalPrimary_B, omitCautionTurn);
    }

    public bool HasTurnSignal(SignalGroup group, bool omitCautionTurn = false)
    {
        bool result = false;
        if (group == SignalGroup.BOTH)
        {
            result = HasTurnSignal(omitCautionTurn);
        }
        else if (group == SignalGroup.GROUP_A)
        {
            // Only this group's two slots are checked. A group value other than BOTH, GROUP_A or
            // GROUP_B gives false.
            result = SignalUtils.IsActiveTurn(_SignalSecondary_A, omitCautionTurn) || SignalUtils.IsActiveTurn(_SignalPrimary_A, omitCautionTurn);
        }
        else if (group == SignalGroup.GROUP_B)
        {
            result = SignalUtils.IsActiveTurn(_SignalSecondary_B, omitCautionTurn) || SignalUtils.IsActiveTurn(_SignalPrimary_B, omitCautionTurn);
        }
        return result;
    }

    public bool IsForGroup(SignalGroup group)
    {
        // A phase for BOTH matches every query, and a query for BOTH matches every phase.
        return group == SignalGroup.BOTH || _Groups == SignalGroup.BOTH || group == _Groups;
    }

}
