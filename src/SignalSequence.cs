/*
 * Builds an ordered array of SignalPhase objects from parallel inspector arrays and answers
 * lookups over it: a phase by index or signal, the time a phase starts, and total times per group.
 * _SignalTimes sets the phase count, and shorter signal arrays leave later phases at their STOP
 * and TURN_STOP defaults. _ABSharedIndex splits the sequence: phases before it go to group A, the
 * phase at it to both groups, and phases after it to group B. Start builds the phases once through
 * Initialize, and Reset rebuilds them from the current arrays.
 */
using UnityEngine;


public class SignalSequence : MonoBehaviour
{
	public SignalType[] _Signals_Primary_A = { };
	public SignalType[] _Signals_Secondary_A = { };
	public SignalType[] _Signals_Primary_B = { };
	public SignalType[] _Signals_Secondary_B = { };
	public float[] _SignalTimes = { };
	public int _ABSharedIndex;


	private SignalPhase[] _SignalPhases = { };
	private bool _Initialized = false;


    /// <summary>
    /// Returned by GetPhaseIndicesWithSignal. An index of -1 means no phase was found for that
    /// slot, and offsets are seconds from the start of the sequence.
    /// </summary>
    public class PhaseIndices
    {
        public int indexA = -1;
        public int indexB = -1;
        public float timeOffsetA;
        public float timeOffsetB;
    }


    void Start() 
	{ 
        Initialize();
    }

    void Update() 
	{
    }

    public void Initialize()
    {
        if (!_Initialized)
        {
            _Initialized = true;

            Reset();
        }
    }

    public void Reset()
    {
        int count = _SignalTimes.Length;
        // With no times the phase array is left unchanged, so before any build every lookup
        // returns -1, zero or a default phase.
        if (count == 0)
        {
            Debug.LogError("SignalSequence has no times specified for constructing sequence objects.");
        }
        else
        {
            _SignalPhases = new SignalPhase[count];
            for (int i = 0; i < count; ++i)
            {
                SignalPhase phase = new SignalPhase();
                phase._Time = _SignalTimes[i];

                if (i < _Signals_Primary_A.Length)      phase._SignalPrimary_A = _Signals_Primary_A[i];
                if (i < _Signals_Secondary_A.Length)    phase._SignalSecondary_A = _Signals_Secondary_A[i];

                // If group B has no primary signals, every phase is shared. Example:
                // _ABSharedIndex 2 over five phases gives A, A, BOTH, B, B.
                if ((_ABSharedIndex == i) || _Signals_Primary_B.Length == 0)
                {
                    phase._Groups = SignalGroup.BOTH;
                }
                else
                {
                    phase._Groups = i < _ABSharedIndex ? SignalGroup.GROUP_A : SignalGroup.GROUP_B;

                }

                // Group A phases keep the default B signals, STOP and TURN_STOP, even when the B
                // arrays have entries at that index.
                if (phase._Groups != SignalGroup.GROUP_A)
                {
                    if (i < _Signals_Primary_B.Length) phase._SignalPrimary_B = _Signals_Primary_B[i];
                    if (i < _Signals_Secondary_B.Length) phase._SignalSecondary_B = _Signals_Secondary_B[i];
                }
                _SignalPhases[i] = phase;
            }
       
        }
    }

    public int GetLength()
    {
        return _SignalPhases.Length;
    }

    public SignalPhase GetPhase(int index)
    {
        // An out-of-range index, including -1 from a failed search, returns a fresh default phase
        // instead of null.
        SignalPhase result = new SignalPhase();
        if (index >= 0 && index < _SignalPhases.Length)
        {
            result = _SignalPhases[index];
        }
        return result;
    }

    public bool IsPhaseValid(int index)
    {
        return (index >= 0 && index < _SignalPhases.Length);
    }

    public bool IsPhaseLast(int index)
    {
        // In an empty sequence no index is last, because Length-1 is -1 and negative indices are
        // rejected.
        return (index >= 0 && index == _SignalPhases.Length-1);
    }

    public bool HasTurnSignal()
    {
        bool result = false;
        foreach (SignalPhase phase in _SignalPhases)
        {
            // Only the secondary slots are checked here, while SignalPhase.HasTurnSignal also
            // looks at the primaries.
            if (SignalUtils.IsActiveTurn(phase._SignalSecondary_A, false) || SignalUtils.IsActiveTurn(phase._SignalSecondary_B, false))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    public int GetPhaseIndexWithSignal(SignalType signal)
    {
        int result = -1;
        int index = 0;
        foreach (SignalPhase phase in _SignalPhases)
        {
            if (phase.HasSignal(signal))
            {
                result = index;
                break;
            }
            ++index;
        }
        return result;
    }

    /// <summary>
    /// The first phase showing the signal fills the A fields and the next one fills the B fields,
    /// whatever their groups. A shared first match fills both at once. Example: times 10, 5, 10
    /// with GO only in group-A phase 0 and group-B phase 2 give indexA 0 at 0s and indexB 2 at 15s.
    /// </summary>
    public PhaseIndices GetPhaseIndicesWithSignal(SignalType signal)
    {
        PhaseIndices pi = new PhaseIndices();
        bool foundA = false;
        float time = 0.0f;
        int index = 0;

        foreach (SignalPhase phase in _SignalPhases)
        {
            if (phase.HasSignal(signal))
            {
                if (!foundA)
                {
                    // Init phase A indices
                    pi.indexA = index;
                    pi.timeOffsetA = time;
                    foundA = true;

                    if (phase._Groups == SignalGroup.BOTH)
                    {
                        // If this phase contains signals for both phase A and B then init phase B indices
                        pi.indexB = index;
                        pi.timeOffsetB = time;
                    }
                }
                else
                {
                    // Update phase B indices
                    pi.indexB = index;
                    pi.timeOffsetB = time;
                }

                // The search stops once B is set. If only one unshared phase matches, indexB stays
                // -1.
                if (pi.indexB >= 0) break;
            }

            // Time is added after the check, so each offset is the sum of the phases before the
            // match.
            time += phase._Time;
            ++index;
        }
        return pi;
    }


    public int GetPhaseIndexWithNoTurnSignal(bool omitCautionTurn = false)
    {
        int result = -1;
        int index = 0;
        foreach (SignalPhase phase in _SignalPhases)
        {
            // Finds the first phase that shows GO in either group and has no active turn in any
            // slot. With omitCautionTurn, a TURN_CAUTION phase also qualifies.
            bool isGoSignal = phase.HasSignal(SignalType.GO);
            bool noTurn = !phase.HasTurnSignal(omitCautionTurn);
            if (isGoSignal && noTurn)
            {
                result = index;
                break;
            }
            ++index;
        }
        return result;
    }

    public SignalPhase GetPhaseWithNoTurnSignal(SignalType signal)
    {
        // Uses the same lookup as GetPhaseWithSignal: the first phase showing the signal in either
        // group.
        return GetPhase(GetPhaseIndexWithSignal(signal));
    }

    public SignalPhase GetPhaseWithSignal(SignalType signal)
    {
        return GetPhase(GetPhaseIndexWithSignal(signal));
    }

    /// <summary>
    /// Returns the summed time of the phases before the specified phase. An index outside the sequence gives the total time.
    /// </summary>
    /// <param name="phaseIndex"></param>
    /// <returns></returns>
    public float GetPhaseTimeOffset(int phaseIndex)
    {
        float result = 0.0f;
        int index = 0;
        foreach (SignalPhase phase in _SignalPhases)
        {
            // Example: times 10, 5, 10 give an offset of 15 for index 2. An index of -1 or past
            // the end never matches, so the loop sums all 25.
            if (index == phaseIndex) break;
            result += phase._Time;
            ++index;
        }
        return result;
    }

    public float GetTotalTime()
    {
        return GetPhaseTimeOffset(-1);
    }

    /// <summary>
    /// Tallies time for a particular group but does not include phases for other group. If omitTurnSignalTime is true it will not tally
    /// times for phases which contain turn signals.
    /// </summary>
    /// <param name="group"></param>
    /// <param name="omitTurnSignalTime"></param>
    /// <param name="goSignalOnly"></param>
    /// <returns></returns>
    public float GetTotalTimeForGroup(SignalGroup group, bool omitTurnSignalTime, bool goSignalOnly)
    {
        float result = 0.0f;
        bool  foundGroup = false;
        foreach (SignalPhase phase in _SignalPhases)
        {
            // Sums only the first unbroken run of phases that apply to the group, and stops at the
            // first phase that does not apply, so a later run is ignored.
            bool isForGroup = phase.IsForGroup(group);
            if (foundGroup && !isForGroup)
            {
                break;
            }
            if (isForGroup)
            {
                foundGroup = true;
                // For BOTH, turn cautions are ignored, so only phases with TURN_GO are dropped.
                // For A or B, an active turn in any slot drops the phase, even a turn in the other
                // group's slots.
                if (!omitTurnSignalTime || !phase.HasTurnSignal(group == SignalGroup.BOTH))
                {
                    // Example: a GROUP_A query counts a phase only if it shows GO in its A slots
                    // or in both groups.
                    if (!goSignalOnly || phase.HasSignalForGroup(SignalType.GO, group))
                    {
                        result += phase._Time;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Determines which group or groups the phases of the sequence cover.
    /// </summary>
    /// <param name="group"></param>
    /// <returns></returns>
    public SignalGroup GetGroupsWithSignal(SignalGroup group)
    {
        // The result comes from the phases' _Groups: NONE for an empty sequence, BOTH if any phase
        // is shared or both A and B appear, otherwise the single group seen.
        SignalGroup result = SignalGroup.NONE;
        bool hasA = false;
        bool hasB = false;
        foreach (SignalPhase phase in _SignalPhases)
        {
            if (phase._Groups == SignalGroup.BOTH)
            {
                result = SignalGroup.BOTH;
                break;
            }
            if (phase._Groups == SignalGroup.GROUP_A)
            {
                result = phase._Groups;
                hasA = true;
            }
            else if (phase._Groups == SignalGroup.GROUP_B)
            {
                result = phase._Groups;
                hasB = true;
            }
            if (hasA && hasB)
            {
                result = SignalGroup.BOTH;
                break;
            }
        }
        return result;
    }
}
