/*
 * Runs a two-direction signalized intersection built from its child traffic and crosswalk lights.
 * Initialization is retried from Update until every assigned cycle reports initialized. It may
 * copy sequences and options from an IntersectionSettings, then splits the child lights into those
 * aligned with the object's forward axis (cycle 0) and the rest (cycle 1), and gives each light a
 * group. It then edits the cloned sequences: crosswalk warn time, crosswalk delays or a stretched
 * GO phase where a protected-turn phase would overlap walking, and walk time scaled to the traffic
 * time. Update rotates through the traffic cycles, waiting for all-stop plus a pause before
 * starting the next cycle together with its crosswalk cycles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntersectionManager : MonoBehaviour 
{
    // First cycle is measured northbound, second measured eastbound (these should be perpendicular)
    public bool _ReverseCycleNorth = false;
    public bool _ReverseCycleEast = false;

    /// <summary>
    /// During setup index 0 receives the lights aligned with the north axis and index 1 the rest;
    /// GetNextCycle steps through every non-null entry, but setup only touches the first two.
    /// </summary>
    public CycleManager[] _TrafficLightCycles = new CycleManager[0];
    // Lead time is how early the crosswalk button signals (3 = "WALK") appear.
    // Example: walk light would appear 3 seconds before the green traffic light appears in the north-south direction.
    // Setting lead time to 0 triggers node OnReset so that the walk light appears immediately after the north-south green appears.
    public float _TimeBetweenCycles = 3f;
    /// <summary>
    /// Matched to _TrafficLightCycles by index and may hold nulls; when empty it is replaced during
    /// setup by a two-element array of nulls so indexing by traffic index still works.
    /// </summary>
    public CycleManager[] _CrosswalkLightCycles = new CycleManager[0];
    /// <summary>
    /// Also passed as the traffic cycle's Reset argument when no crosswalk delay was computed, and
    /// subtracted from the crosswalk length when checking for turn-phase conflicts.
    /// </summary>
    public float _CrosswalkLeadTime = 3f;
    // Warn time is how long the caution signal (4 = "DON'T WALK") remains on when cycling after the walk signal (3 = "WALK").
    public float _CrosswalkWarnTime = 5;
    // For a group A sequence:
    // [..] => [..] => [*] => [..] => [..] => [ ]
    //                 ⬆ -> conflict
    // [..] => [..] => [ ] => [..] => [..] => [*]
    //                                        ⬇ -> conflict
    //
    // ... could be resolved to either (by modifying traffic light seq):
    //
    // [..] => [..] => [*] => [..] => [..] => [ ] => [ ]
    // [..] => [..] => [ ] => [..] => [..] => [*] => [ ]
    //
    // ... or (by modifying the crosswalk light seq):
    //
    // [..] => [..] => [ ] => [ ] => [..] => [..] => [ ]
    // [ ] => [..] => [ ] => [*] => [..] => [.. ] => [*]
    //
    public bool _ResolveSequenceConflicts = true;
    // For a group A sequence:
    //
    //
    // [..] => [..] => [*] => [..] => [.] => ...
    // [..] => [..] => [ ] => [..] => [ ] 
    //                        | conflict
    //                      ^ expanded
    // ... becomes (where the traffic's green arrow phase is expanded to match the crosswalk to finish)
    //
    // [..] => [..] => [*] => [..] => [*] => [ ]
    // [..] => [..] => [ ] => [..] => [ ] => [ ]
    //
    public bool _ScaleCrosswalkTimeToFit = true;

    /// <summary>
    /// When present, its sequences are cloned into the cycles and its options overwrite the public
    /// fields above during Initialize.
    /// </summary>
    public IntersectionSettings _Settings;

    /// <summary>
    /// Starts at -1 so the first GetNextCycle call advances to index 0.
    /// </summary>
    private int _CurrentCycleIndex = -1;

    private CycleManager _CurrentCycle = null;
    private CycleManager _CurrentCrosswalkCycle = null;
    private float[] _CrosswalkCycleDelays = new float[2]; // per crosswalk cycle for group A
    private float[] _CrosswalkCycleDelays_B = new float[2]; // per crosswalk cycle for group B
    /// <summary>
    /// Filled only by conflict resolution, with a cloned crosswalk cycle that holds the group B
    /// crosswalk lights; a null entry means that direction's crosswalks stay in one cycle.
    /// </summary>
    private CycleManager[] _CrosswalkLightCycles_B = new CycleManager[2];

    /// <summary>
    /// Zero means no countdown is running; Update arms it when the current cycle reaches all stop.
    /// </summary>
    private float _SwitchCycleTimer = 0f;

    /// <summary>
    /// Set once setup has run; until then Update calls Initialize again every frame.
    /// </summary>
    private bool _Initialized;

    private void Start()
    {
        Initialize();
    }

    public bool IsInitialized() 
    {
        return _Initialized;
    }

    /// <summary>
    /// Counts only non-null entries in both arrays, so it returns false when every entry is null or
    /// both arrays are empty, and true only when each assigned cycle reports initialized.
    /// </summary>
    public bool IsChildrenInitialized()
    {
        int total = 0;
        int totalInitialized = 0;
        
        foreach (CycleManager cycle in _TrafficLightCycles)
        {
            if (cycle != null)
            {
                total++;
                if (cycle.IsInitialized()) totalInitialized++;
            }
        }
        foreach (CycleManager cycle in _CrosswalkLightCycles)
        {
            if (cycle != null)
            {
                total++;
                if (cycle.IsInitialized()) totalInitialized++;
            }
        }

        return total > 0 && total == totalInitialized;
    }

    /// <summary>
    /// Returns true once setup has run. If the children are not ready and settings exist, the
    /// settings' sequences are cloned into the cycles first and readiness is checked again; full
    /// setup waits until every child cycle is initialized, and a false return means Update calls
    /// this again next frame.
    /// </summary>
    public bool Initialize() 
    {
        if (!IsChildrenInitialized() && _Settings != null)
        {
            ApplySignalSequenceSettings(_Settings);
        }

        if (IsChildrenInitialized())
        {
            // Only apply other general settings to the intersection and its children
            // if the parent intersection inherited the signal sequences.
            if (_Settings != null)
            {
                // ApplySettings clones the sequences again and overwrites the timing and reverse
                // options, so it has to run before SetupCycles reads them.
                ApplySettings(_Settings);
            }

            SetupCycles();

            // Moves _CurrentCycleIndex from -1 to the first non-null cycle; a null result means no
            // traffic cycle is assigned and nothing is started.
            _CurrentCycle = GetNextCycle();
            if (_CurrentCycle != null) 
            {
                StartCurrentCycles();
            }

            _Initialized = true;
        }

        return _Initialized;
    }

    private void Update()
    {
        if (!_Initialized)
        {
            if (!Initialize()) return;
        }

        // A new countdown starts only while none is running, and only once the current cycle is
        // all stop with no pending delayed reset.
        if (_SwitchCycleTimer == 0f && _CurrentCycle != null && 
            _CurrentCycle.IsAllStop() && !_CurrentCycle.IsDelayedResetActive())     
        {
            // The absolute value lets a negative setting still mean a pause; a zero setting
            // becomes 0.01 s because zero is the idle marker and would never start a countdown.
            // Example: 3 s at 60 frames per second switches about 180 frames later.
            _SwitchCycleTimer = Mathf.Abs(_TimeBetweenCycles);
            if (_SwitchCycleTimer == 0f)
            {
                _SwitchCycleTimer = 0.01f;
            }
        }

        if (_SwitchCycleTimer > 0)
        {
            _SwitchCycleTimer -= Time.deltaTime;
            if (_SwitchCycleTimer <= 0)
            {
                // Put back to exactly zero so the next all-stop check can arm it again.
                _SwitchCycleTimer = 0;
                _CurrentCycle = GetNextCycle();
                if (_CurrentCycle != null)
                {
                    StartCurrentCycles();
                }
            }
        }
    }


    /// <summary>
    /// Order within each direction matters: groups are assigned and optionally swapped first, warn
    /// time is set before conflict resolution because the crosswalk total time includes it, and
    /// conflict resolution runs before scaling because it may create the group B cycle that scaling
    /// looks for.
    /// </summary>
    private void SetupCycles()
    {
        // Gathers every TrafficLight and CrosswalkLight below this object, including nested ones.
        SignalActorsSet allSignalActors = new SignalActorsSet();
        allSignalActors._TrafficLights = new List<TrafficLight>(GetComponentsInChildren<TrafficLight>());
        allSignalActors._CrosswalkLights = new List<CrosswalkLight>(GetComponentsInChildren<CrosswalkLight>());

        if (_CrosswalkLightCycles.Length == 0)
        {
            _CrosswalkLightCycles = new CycleManager[2];
        }

        Vector3 trafficDirNorth = GetDirectionNorth();
        Vector3 trafficDirEast = GetDirectionEast();

        // Sorting uses only the north axis: lights facing along it in either direction go to the
        // parallel set, all others to the perpendicular set.
        SignalActorDualSet traffic = GetSignalActorsForDirection(allSignalActors, trafficDirNorth);

        CycleManager trafficCycle = null;
        CycleManager crossWalkCycle = null;
        for (int i = 0; i < _TrafficLightCycles.Length; ++i)
        {
            bool isDirNorth = i == 0;
            bool isDirEast = !isDirNorth;

            trafficCycle = _TrafficLightCycles[i];
            crossWalkCycle = _CrosswalkLightCycles[i];

            Vector3 trafficDir = new Vector3();
            SignalActor[] trafficSignals = null;
            SignalActor[] crosswalkSignals = null;
            // Cycle 0 gets the parallel lights and the north direction, cycle 1 the perpendicular
            // lights and the east direction; each cycle's actor list is overwritten.
            if (i == 0)
            {
                trafficDir = trafficDirNorth;
                trafficSignals = traffic._Parallel._TrafficLights.ToArray();
                trafficCycle._SignalActors = trafficSignals;
                if (crossWalkCycle != null) 
                {
                    crosswalkSignals = traffic._Parallel._CrosswalkLights.ToArray();
                    crossWalkCycle._SignalActors = crosswalkSignals;
                }
            } 
            else
            {
                trafficDir = trafficDirEast;
                trafficSignals = traffic._Perpendicular._TrafficLights.ToArray();
                trafficCycle._SignalActors = trafficSignals;
                if (crossWalkCycle != null)
                {
                    crosswalkSignals = traffic._Perpendicular._CrosswalkLights.ToArray();
                    crossWalkCycle._SignalActors = crosswalkSignals;
                }
            }

            // Traffic lights are split by the way they face; crosswalk lights below are split by
            // whether they stand left or right of the travel direction.
            AssignSignalGroups(trafficSignals, trafficDir, SignalGroupingMethod.FORWARD_REVERSE);
            if (isDirNorth && _ReverseCycleNorth)
            {
                trafficCycle.SwapGroups();
            }
            else if (isDirEast && _ReverseCycleEast)
            {
                trafficCycle.SwapGroups();
            }

            if (crossWalkCycle != null) 
            {
                AssignSignalGroups(crosswalkSignals, trafficDir, SignalGroupingMethod.LEFT_RIGHT);
                if (isDirNorth && _ReverseCycleNorth)
                {
                    crossWalkCycle.SwapGroups();
                }
                else if (isDirEast && _ReverseCycleEast)
                {
                    crossWalkCycle.SwapGroups();
                }

                // Done before the conflict checks so the crosswalk total time they read already
                // includes the configured warn time.
                AssignCrosswalWarnTime(crossWalkCycle._Sequence, _CrosswalkWarnTime);

                if (_ResolveSequenceConflicts)
                {
                    ResolveSignalSequenceConflicts(trafficCycle, crossWalkCycle, i);
                }

                if (_ScaleCrosswalkTimeToFit)
                {
                    // Set only when conflict resolution split off the group B crosswalk lights for
                    // this direction; at that point it shares the main crosswalk's sequence
                    // object.
                    CycleManager crosswalkCycleAlt = _CrosswalkLightCycles_B[i];
                    if (crosswalkCycleAlt != null)
                    {
                        // Clone crosswalk sequence because we will be scaling the timings differently for each
                        // time it gets used. If we don't clone it new sequences will adjust based on previous ones.
                        crosswalkCycleAlt._Sequence = CloneSequence(crosswalkCycleAlt._Sequence);

                        // The main cycle, which no longer holds the group B crosswalk lights, is
                        // sized from traffic group B's time, and the split cycle from traffic
                        // group A's time.
                        ScaleCrosswalkTime(trafficCycle._Sequence, crossWalkCycle._Sequence, SignalGroup.GROUP_B);
                        ScaleCrosswalkTime(trafficCycle._Sequence, crosswalkCycleAlt._Sequence, SignalGroup.GROUP_A);
                    }
                    else
                    {
                        // replicate same scale from earlier for only one crosswalk sequence
                        ScaleCrosswalkTime(trafficCycle._Sequence, crossWalkCycle._Sequence, SignalGroup.BOTH);
                    }
                }
            }

            if (i == 1) break; // get out early since we're working on first two lights only
        }
    }

    /// <summary>
    /// Must follow GetNextCycle, which sets _CurrentCycleIndex. Only one side is offset: a computed
    /// crosswalk delay resets the traffic cycle with 0 and the crosswalk with the delay, otherwise
    /// the traffic cycle gets the lead time and the crosswalk 0. Example: delay 0 and lead 3 give
    /// traffic Reset(3) and crosswalk Reset(0).
    /// </summary>
    private void StartCurrentCycles()
    {
        float delay = _CrosswalkCycleDelays[_CurrentCycleIndex];

        _CurrentCycle.Reset(delay > 0 ? 0 : _CrosswalkLeadTime);

        // An index past the end of the crosswalk array leaves no current crosswalk cycle.
        if (_CurrentCycleIndex < _CrosswalkLightCycles.Length)
        {
            _CurrentCrosswalkCycle = _CrosswalkLightCycles[_CurrentCycleIndex];
            if (_CurrentCrosswalkCycle != null) 
            {
                _CurrentCrosswalkCycle.Reset(delay);
            }
        } else
        {
            _CurrentCrosswalkCycle = null;
        }
        
        // The split group B cycle starts with its own delay, which may differ from the main
        // crosswalk's delay.
        if (_CrosswalkLightCycles_B[_CurrentCycleIndex] != null) 
        {
            _CrosswalkLightCycles_B[_CurrentCycleIndex].Reset(_CrosswalkCycleDelays_B[_CurrentCycleIndex]);
        }
    }

    //
    // Helpers
    //

    class SignalActorsSet
    {
        public List<TrafficLight> _TrafficLights = new List<TrafficLight>();
        public List<CrosswalkLight> _CrosswalkLights = new List<CrosswalkLight>();
    }

    class SignalActorDualSet
    {
        public SignalActorsSet _Parallel = new SignalActorsSet();
        public SignalActorsSet _Perpendicular = new SignalActorsSet();
    }

    class ConflictInfo
    {
        public SignalPhase _PhaseToExpand;
        public float _ConflictTime;
    }

    // Forward/reverse is the default traffic assignment. Left/right is used to split traffic into two cycles
    // used when needing to offset crosswalk lights when traffic light protected turn (arrow) phases are present.
    enum SignalGroupingMethod { FORWARD_REVERSE, LEFT_RIGHT }

    /// <summary>
    /// Every light lands in exactly one of the two sets; a light at exactly 45 degrees fails the
    /// test and counts as perpendicular.
    /// </summary>
    private SignalActorDualSet GetSignalActorsForDirection(SignalActorsSet allActors, Vector3 direction)
    {
        SignalActorDualSet actors = new SignalActorDualSet();
        foreach (TrafficLight signal in allActors._TrafficLights)
        {
            if (IsSignalActorAlongDirection(signal, direction, true))
            {
                actors._Parallel._TrafficLights.Add(signal);
            }
            else
            {
                actors._Perpendicular._TrafficLights.Add(signal);
            }
        }
        foreach (CrosswalkLight signal in allActors._CrosswalkLights)
        {
            if (IsSignalActorAlongDirection(signal, direction, true))
            {
                actors._Parallel._CrosswalkLights.Add(signal);
            }
            else
            {
                actors._Perpendicular._CrosswalkLights.Add(signal);
            }
        }
        return actors;
    }

    /// <summary>
    /// For unit vectors the dot product is the cosine of the angle between them, so the test passes
    /// within 45 degrees of the direction; bidirectional takes the absolute value, which also
    /// accepts lights facing the opposite way. Example: 30 degrees off gives 0.866 and passes, 60
    /// degrees gives 0.5 and fails.
    /// </summary>
    private bool IsSignalActorAlongDirection(SignalActor signalActor, Vector3 direction, bool bidirectional)
    {
        // sqrt(2)/2 => 45 degrees
        float dot = Vector3.Dot(signalActor.transform.forward, direction);
        if (bidirectional) dot = Mathf.Abs(dot);

        return dot > 0.7071f;
    }

    /// <summary>
    /// Advances _CurrentCycleIndex with wraparound and skips null entries, trying at most one full
    /// lap; returns null when every entry is null or the array is empty. Example: with two cycles
    /// and the index at -1, successive calls return entries 0, 1, 0.
    /// </summary>
    public CycleManager GetNextCycle()
    {
        CycleManager cycleResult = null;
        int total = _TrafficLightCycles.Length;
        int totalAttempted = 0;
        while (cycleResult == null && totalAttempted < total)
        {
            _CurrentCycleIndex = (_CurrentCycleIndex + 1) % _TrafficLightCycles.Length;
            totalAttempted += 1;

            cycleResult = _TrafficLightCycles[_CurrentCycleIndex % total];
        }

        return cycleResult;
    }

    private void AssignSignalGroups(
            SignalActor[] signalActors,
            Vector3 trafficDir,
            SignalGroupingMethod groupingMethod = SignalGroupingMethod.FORWARD_REVERSE)
    {
        // clockwise perpendicular to trafficDir
        Vector3 trafficPerpDir = new Vector3(trafficDir.z, 0, -trafficDir.x);

        // (z, 0, -x) turns the direction a quarter turn about the up axis: north (0,0,1) gives
        // (1,0,0), east, which matches the clockwise order described below.
        foreach (SignalActor signalActor in signalActors)
        {
            if (groupingMethod == SignalGroupingMethod.FORWARD_REVERSE) 
            { 
                // One-way facing: lights within 45 degrees of the travel direction become group A,
                // all others group B.
                signalActor._Group = IsSignalActorAlongDirection(signalActor, trafficDir, false) ? SignalGroup.GROUP_A : SignalGroup.GROUP_B;
            }
            else 
            {
                // Left/right based on a clockwise perpendicular cycle (north, east, south, west, north ...)
                Vector3 toSignalActor = (signalActor.transform.position - transform.position);
                toSignalActor.Normalize();
                // The sign of the offset from the intersection centre along the perpendicular
                // picks the side. Example: with north travel, a light 5 units east of the centre
                // projects positive and becomes group A, while one exactly on the axis becomes
                // group B.
                float signalToDirProj = Vector3.Dot(toSignalActor, trafficPerpDir);
                signalActor._Group = signalToDirProj > 0 ? SignalGroup.GROUP_A : SignalGroup.GROUP_B;
            }
        }
    }

    /// <summary>
    /// Gives each cycle its own copy, so later edits to phase times leave the source asset and the
    /// other cycle alone, even when the settings share one sequence for both directions.
    /// </summary>
    private SignalSequence CloneSequence(SignalSequence original)
    {
        SignalSequence result = Instantiate(original);
        result.Initialize();
        return result;
    }

    /// <summary>
    /// Only the first two entries of each cycle array are used, and missing cycles are skipped.
    /// </summary>
    private void ApplySignalSequenceSettings(IntersectionSettings settings)
    {
        CycleManager primaryTrafficCycle = _TrafficLightCycles.Length > 0 ? _TrafficLightCycles[0] : null;
        CycleManager secondaryTrafficCycle = _TrafficLightCycles.Length > 1 ? _TrafficLightCycles[1] : null;
        CycleManager primaryCrosswalkCycle = _CrosswalkLightCycles.Length > 0 ? _CrosswalkLightCycles[0] : null;
        CycleManager secondaryCrosswalkCycle = _CrosswalkLightCycles.Length > 1 ? _CrosswalkLightCycles[1] : null;

        if (primaryTrafficCycle != null) 
        {
            primaryTrafficCycle._Sequence = CloneSequence(settings._TrafficSequencePrimary);
        }
        if (secondaryTrafficCycle != null) 
        {
            secondaryTrafficCycle._Sequence = CloneSequence(settings._TrafficSequenceSecondary);
        }
        if (primaryCrosswalkCycle != null)
        {
            primaryCrosswalkCycle._Sequence = CloneSequence(settings._CrosswalkSequencePrimary);
        }
        if (secondaryCrosswalkCycle != null)
        {
            secondaryCrosswalkCycle._Sequence = CloneSequence(settings._CrosswalkSequenceSecondary);
        }
    }

    private void ApplySettings(IntersectionSettings settings)
    {
        Debug.LogWarning("Intersection Settings");

        _ResolveSequenceConflicts = settings._ResolveSequenceConflicts;
        _ScaleCrosswalkTimeToFit = settings._ScaleCrosswalkTimeToFit;
        _TimeBetweenCycles = settings._DelayBetweenCycles;
        _CrosswalkLeadTime = settings._CrosswalkLeadInterval;
        _CrosswalkWarnTime = settings._CrosswalkWarnTime;

        // The settings' reverse flags replace the inspector values only when the override is
        // enabled.
        if (settings._OverrideReverseCycleOptions)
        {
            _ReverseCycleNorth = settings._ReverseCycleNorth;
            _ReverseCycleEast = settings._ReverseCycleEast;
        }

        ApplySignalSequenceSettings(settings);

        if (settings._ApplyLightSettings)
        {
            TrafficLight[] trafficLights = GetComponentsInChildren<TrafficLight>();
            bool flashYellowArrow = settings._FlashYellowArrows;
            foreach (TrafficLight trafficLight in trafficLights)
            {
                trafficLight._CautionFlashEnabled = flashYellowArrow;
            }

            float intensityScale = settings._OverrideLightIntensityScale;
            // Scales at or below 0.01 are ignored, and the lights keep their current scale.
            if (settings._OverrideLightIntensity && intensityScale > 0.01f)
            {
                LightEffect[] lightEffects = GetComponentsInChildren<LightEffect>();
                foreach (LightEffect lightEffect in lightEffects)
                {
                    lightEffect._IntensityScale = intensityScale;
                    lightEffect.UpdateLight();
                }
            }
        }
    }

    /// <summary>
    /// Finds the protected-turn (TURN_GO) phase of each traffic group. When both groups turn in the
    /// same phase, they are resolved once as BOTH; otherwise each group is checked only if the
    /// crosswalk cycle has lights in that group. Group A runs before group B because the group B
    /// delay reads the group A delay. A GO-phase stretch is applied only after both checks, so
    /// group B still sees the original timings.
    /// </summary>
    private void ResolveSignalSequenceConflicts(CycleManager trafficLightCycle, CycleManager crosswalkLightCycle, int cycleIndex)
    {
        SignalSequence ts = trafficLightCycle._Sequence;
        SignalSequence cs = crosswalkLightCycle._Sequence;

        SignalSequence.PhaseIndices turnIndices = ts.GetPhaseIndicesWithSignal(SignalType.TURN_GO);
        if (turnIndices.indexA < 0 && turnIndices.indexB < 0)
        {
            // No turn signals in any sequence group so no conflicts.
            return;
        }

        if (turnIndices.indexA == turnIndices.indexB)
        {
           ConflictInfo expandBoth = ResolveSignalSequenceConflictsForGroup(
                ts, cs, cycleIndex, SignalGroup.BOTH, turnIndices.indexA, turnIndices.timeOffsetA);
            if (expandBoth != null)
            {
                expandBoth._PhaseToExpand._Time += expandBoth._ConflictTime;
            }
        }
        else
        {
            ConflictInfo expand = null;

            if (turnIndices.indexA >= 0 && crosswalkLightCycle.HasSignalsForGroup(SignalGroup.GROUP_A))
            {
               expand = ResolveSignalSequenceConflictsForGroup(
                    ts, cs, cycleIndex, SignalGroup.GROUP_A, turnIndices.indexA, turnIndices.timeOffsetA);
            }

            if (turnIndices.indexB >= 0 && crosswalkLightCycle.HasSignalsForGroup(SignalGroup.GROUP_B))
            {
                ResolveSignalSequenceConflictsForGroup(
                     ts, cs, cycleIndex, SignalGroup.GROUP_B, turnIndices.indexB, turnIndices.timeOffsetB);
            }

            if (expand != null)
            {
                expand._PhaseToExpand._Time += expand._ConflictTime;
            }
        }
    }

    /// <summary>
    /// A conflict exists when the crosswalk, started lead time early, would still be running when
    /// the turn phase starts. Example: total 20 s and lead 3 s give a crossBeginTime of 17; with
    /// the turn phase at 10 s the conflict is 7 s. A turn in the first phase is handled by delaying
    /// the crosswalk to a phase without turn signals; a later turn phase returns a GO phase and the
    /// 7 s it should grow by.
    /// </summary>
    private ConflictInfo ResolveSignalSequenceConflictsForGroup(
            SignalSequence ts, SignalSequence cs, int cycleIndex, 
            SignalGroup group, int turnPhaseIndex, float phaseOffset)
    {
        ConflictInfo expand = null;

        bool alt = group == SignalGroup.GROUP_B;

        float crosswalkTime = cs.GetTotalTime();
        float turnPhaseTimeOffset = ts.GetPhaseTimeOffset(turnPhaseIndex);
        float crossBeginTime = crosswalkTime - _CrosswalkLeadTime;
        if (crossBeginTime > turnPhaseTimeOffset)
        {
            // We have a potential conflict that needs resolution.
            // The cross walk sequence has a GO phase that extends beyond the phase containing the traffic light 
            // protected turn (arrow) signal. 
            //
            // For example, in crosswalk sequence group AB
            //    [ ] => [ ] => [*] => [ ] ...
            //                 ⬆ -> trafficTurnPhaseOffset
            //                 ⬆ -> crossBeginTime
            //
            // In traffic sequence group A
            //     [ ] => [ ] => [ ] => [ ] => [ ]
            //                 ⬇ conflict
            //                 
            // We are opting to delay the crosswalk cycle until later
            //     
            // Traffic sequence [ ] => [ ] => [ ] => [ ] => [ ]
            // becomes (from above)
            // Crosswalk sequence [ ] => [ ] => [*] => ...
  
            // When _CrosswalkLeadTime is 0, the crosswalk cycle OnReset behavior
            // will be run which will ensure a proper crosswalk group assignment without
            // the need to manually adjust the delay (below).

            if (turnPhaseIndex == 0)
            {
                bool phaseForAllTrafficSigs = group == SignalGroup.BOTH;
                int phaseNoTurn = ts.GetPhaseIndexWithNoTurnSignal(phaseForAllTrafficSigs);
                // An index of 0 also falls through to the warning below; only a later phase
                // produces a delay.
                if (phaseNoTurn > 0)
                {
                    float offset = ts.GetPhaseTimeOffset(phaseNoTurn);
                    if (!alt)
                    {
                        // For group A or BOTH the main crosswalk cycle starts this many seconds
                        // late, and StartCurrentCycles then starts the traffic cycle without the
                        // lead time.
                        _CrosswalkCycleDelays[cycleIndex] = offset;
                    }
                    else
                    {
                        // Group B adds the lead time only when group A got no delay, because the
                        // traffic cycle is then reset with the lead time. Example: phase offset 8
                        // s and lead 3 s give 11 s if group A has no delay and 8 s if it has one.
                        bool isLeadTimeSet = _CrosswalkCycleDelays[cycleIndex] == 0;
                        offset = Mathf.Max(
                            0, ts.GetPhaseTimeOffset(phaseNoTurn) + (isLeadTimeSet ? _CrosswalkLeadTime : 0));
                        _CrosswalkCycleDelays_B[cycleIndex] = offset;

                        CycleManager crosswalkCycle = _CrosswalkLightCycles[cycleIndex];
                        // The group B lights move out of the main cycle into a copy so the two
                        // sets can start at different times; the copy shares the sequence object,
                        // which SetupCycles clones before scaling.
                        CycleManager crosswalkCycle_B = Instantiate(crosswalkCycle);
                        _CrosswalkLightCycles_B[cycleIndex] = crosswalkCycle_B;

                        crosswalkCycle_B._SignalActors = new SignalActor[] { }; // Ensure there are none at first
                        crosswalkCycle_B._Sequence = cs; // new sequence that has been expanded
                        crosswalkCycle_B.AddSignalActors(
                            crosswalkCycle.RemoveSignalActorsByGroup(SignalGroup.GROUP_B)
                            ); // move group B crosswalk signals to new crosswalk cycle

                        crosswalkCycle_B.Initialize();
                    }
                }
                else
                {
                    string groupStr = alt ? "B" : "A";
                    Debug.LogWarning("Could not access a phase without a turn (arrow) signal. " +
                        "Crosswalk signals in group " + groupStr + " may conflict with traffic signals since crosswalk cycle cannot be delayed to later.");
                }
            }
            else
            {
                int phaseIndexWithGo = ts.GetPhaseIndexWithSignal(SignalType.GO);
                if (phaseIndexWithGo >= 0)
                {
                    expand = new ConflictInfo();
                    // How far the crosswalk overruns the start of the turn phase; the caller adds
                    // this to the GO phase time.
                    expand._ConflictTime = (crossBeginTime - turnPhaseTimeOffset);
                    expand._PhaseToExpand = ts.GetPhase(phaseIndexWithGo);
                }
                else
                {
                    Debug.LogWarning("Could not extend GO phase for light group A to prevent crosswalk cycle signal conflict with traffic turn (arrow) signal.");
                }
            }
        }
        else if (alt)
        {
            // if no ts below happens (no traffic group B signals and conflict), the crosswlk cycle has to be 
            // cloned anyway because two versions will exist after splitting the groups (group B -> cycle X)
            CycleManager crosswalkCycle = _CrosswalkLightCycles[cycleIndex];
            // With no conflict, the group B crosswalk lights are still moved into their own cycle
            // with a zero delay, so the scaling step can size each side separately.
            CycleManager crosswalkCycle_B = Instantiate(crosswalkCycle);
            _CrosswalkLightCycles_B[cycleIndex] = crosswalkCycle_B;
            crosswalkCycle_B._Sequence = cs;
            crosswalkCycle_B._SignalActors = new SignalActor[] { }; // Ensure there are none at first
            crosswalkCycle_B.AddSignalActors(
                crosswalkCycle.RemoveSignalActorsByGroup(SignalGroup.GROUP_B)
                ); // move group B crosswalk signals to new crosswalk cycle

            crosswalkCycle_B.Initialize();
        }

        return expand;
    }


    /// <summary>
    /// Only the phase returned for CAUTION changes; a sequence without one keeps its timings.
    /// </summary>
    private void AssignCrosswalWarnTime(SignalSequence crosswalkSigs, float crosswalkWarnTime)
    {
        // Set warn phase to desired time. Warn signal usually should off until needed.
        SignalPhase cautionPhase = crosswalkSigs.GetPhaseWithSignal(SignalType.CAUTION);
        if (cautionPhase != null)
        {
            cautionPhase._Time = crosswalkWarnTime;
        }
    }

    /// <summary>
    /// The walk phase becomes safeTime minus the warn time, so walk plus warning ends when the
    /// traffic time does. Example: safeTime 25 s and warn 5 s give a 20 s walk; safeTime 4 s leaves
    /// the sequence unchanged and logs a warning.
    /// </summary>
    private void ScaleCrosswalkTime(SignalSequence trafficSigs, SignalSequence crosswalkSigs, SignalGroup group)
    {
        // Only for BOTH are turn phases and phases without GO left out of the safe time.
        bool omitTurnSignalTime = group == SignalGroup.BOTH;
        bool goSignalOnly = group == SignalGroup.BOTH;

        float safeTime = trafficSigs.GetTotalTimeForGroup(group, omitTurnSignalTime, goSignalOnly);
        bool badWarnTime = safeTime < _CrosswalkWarnTime;
        if (badWarnTime) 
        {
            // This should probably never happen?
            Debug.LogWarning("Crosswalk warn time cannot fit the traffic signal sequence without conflicts. " + 
                "Warn time of " + _CrosswalkWarnTime + " exceeds the calculated crosswalk safe time of " + 
                safeTime + " for the traffic signal sequence. Crosswalk sequence will not be adjusted since " + 
                "no sensible solution can be determined.");
        }

        SignalPhase walkPhase = crosswalkSigs.GetPhaseWithSignal(SignalType.GO);
        if (walkPhase == null)
        {
            Debug.LogWarning("Cannot scale crosswalk sequence to fit because no GO phase is defined for it.");
        }
        else if (!badWarnTime)
        {
            // Scale crosswalk time to match cycle.
            walkPhase._Time = Mathf.Max(0, safeTime - _CrosswalkWarnTime);
            // Equal safeTime and warn time give a zero walk; the lead time replaces it if
            // positive, otherwise the walk stays at zero.
            if (walkPhase._Time == 0)
            {
                Debug.LogWarning("Crosswalk GO phase scaled to 0.0. Will attempt to assign the crosswalk " +
                    "lead interval as fallback.");
                if (_CrosswalkLeadTime > 0)
                {
                    walkPhase._Time = _CrosswalkLeadTime;
                }
            }
        }
    }

    /// <summary>
    /// Both directions follow the object's rotation, so rotating the intersection changes which
    /// lights fall into cycle 0 and cycle 1.
    /// </summary>
    public Vector3 GetDirectionNorth()
    {
        return transform.forward;
    }

    public Vector3 GetDirectionEast()
    {
        return transform.right;
    }
}
