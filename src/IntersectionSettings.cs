using UnityEngine;

/// <summary>
/// Supplies sequences and options that IntersectionManager copies into itself and its cycles during
/// initialization.
/// </summary>
public class IntersectionSettings : MonoBehaviour
{
    public SignalSequence _TrafficSequencePrimary;
    public SignalSequence _TrafficSequenceSecondary;
    public SignalSequence _CrosswalkSequencePrimary;
    public SignalSequence _CrosswalkSequenceSecondary;

    // If true, uses the first ..Primary slot for all traffic direction sequences.
    public bool _ShareSequencesForBothTrafficDirections = true;

    // Resolve signal sequence conflicts (see member with same name in IntersectionManager)
    public bool _ResolveSequenceConflicts = true;

    // Whether to overwrite IntersectionManager values
    public bool _OverrideReverseCycleOptions = false;
    /// <summary>
    /// Used only when _OverrideReverseCycleOptions is true. Otherwise the manager keeps its own
    /// values.
    /// </summary>
    public bool _ReverseCycleNorth = false;
    public bool _ReverseCycleEast = false;

    // Apply general lighting settings
    public bool _ApplyLightSettings = true;

    // Flash yellow left/right arrows
    public bool _FlashYellowArrows = true;

    // Whether to scale the lights to a specific intensity (1.0 is default intensity)
    public bool _OverrideLightIntensity = false;
    /// <summary>
    /// Values at or below 0.01 are ignored by the manager, even when the override flag is set.
    /// </summary>
    public float _OverrideLightIntensityScale = 1;

    public float _DelayBetweenCycles = 3f;

    // Lead time is how early the crosswalk button signals (3 = "WALK") appear.
    // Example: walk light would appear 3 seconds before the green traffic light appears in the north-south direction.
    // Setting lead time to 0 triggers node OnReset so that the walk light appears immediately after the north-south green appears.
    public float _CrosswalkLeadInterval = 3f;

    // Warn time is how long the caution signal (4 = "DON'T WALK") remains on when cycling after the walk signal (3 = "WALK")
    public float _CrosswalkWarnTime = 5;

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

    void Start()
    {
        // Fills an empty slot from its partner so both directions run the same sequence when only
        // one is set. Because this runs in Start, the manager may read the settings before it and
        // see the empty slot.
        if (_ShareSequencesForBothTrafficDirections)
        {
            if (_TrafficSequencePrimary == null && _TrafficSequenceSecondary != null)
            {
                _TrafficSequencePrimary = _TrafficSequenceSecondary;
            }
            if (_TrafficSequenceSecondary == null && _TrafficSequencePrimary != null)
            {
                _TrafficSequenceSecondary = _TrafficSequencePrimary;
            }
            if (_CrosswalkSequencePrimary == null && _CrosswalkSequenceSecondary != null)
            {
                _CrosswalkSequencePrimary = _CrosswalkSequenceSecondary;
            }
            if (_CrosswalkSequenceSecondary == null && _CrosswalkSequencePrimary != null)
            {
                _CrosswalkSequenceSecondary = _CrosswalkSequencePrimary;
            }
        }
    }

    void Update()
    {

    }
}
