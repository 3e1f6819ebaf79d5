/*
 * Drives a signal head with two effect sets: a primary set for GO, CAUTION and STOP, and a
 * secondary set for every other signal type. It records the last signal set on each. SetSignalOn
 * and SetSignalOnExclusively change lamps and mark the actor dirty. After initialization, Update
 * then refreshes both sets once for each dirty frame. While a caution is current, Update also
 * toggles that lamp every flash interval. The power sent to both sets is the inherited level times
 * a modulation factor.
 */
using UnityEngine;


public class SignalActor : LightFixture
{
	public LightEffectSet _LightEffectSet_Primary;
	public LightEffectSet _LightEffectSet_Secondary;

	public SignalType _InitialSignal = SignalType.STOP;
	public SignalType _InitialSignalSecondary = SignalType.TURN_STOP;

	public bool _CautionFlashEnabled = true;
    public bool _CautionFlashSecondaryOnly = true;
    public float _FlashInterval = 0.5f;

    public SignalGroup _Group = SignalGroup.BOTH;

    /// <summary>
    /// Kept apart from the base flag, because base.Initialize runs last and sets that flag only
    /// after the sets and initial signals are prepared.
    /// </summary>
    private bool _InitializedEffects = false;
    private bool _FlashState = false;
    private float _FlashTimer = 0.0f;
    /// <summary>
    /// Set by every lamp or power change. Update consumes it by calling UpdateLightEffects on both
    /// sets, but only once the base reports initialized.
    /// </summary>
    private bool _Dirty = true;
    private SignalType _CurrentSignalPrimary = SignalType.STOP;
    private SignalType _CurrentSignalSecondary = SignalType.TURN_STOP;
    private float _PowerModulation = 1.0f;
	
	void Start() 
	{ 
	}

    public override void Update()
    {
        // On the first frame the base runs Initialize, so the initial signals are in place before
        // the dirty check below.
        base.Update();

        UpdateFlashState();
        if (IsInitialized() && _Dirty)
        {
            UpdateSignalEffects();
            _Dirty = false;
        }
    }

    void UpdateFlashState()
    {
        if (_CautionFlashEnabled)
        {
            bool showPrimaryCaution = _CurrentSignalPrimary == SignalType.CAUTION;
            bool showSecondaryCaution = _CurrentSignalSecondary == SignalType.TURN_CAUTION;
            // A secondary TURN_CAUTION always flashes while flashing is enabled. A primary CAUTION
            // flashes only when _CautionFlashSecondaryOnly is false.
            bool isFlashing = showSecondaryCaution || (!_CautionFlashSecondaryOnly && showPrimaryCaution);

            if (isFlashing)
            {
                // The timer starts at zero, so the first caution frame toggles at once. After
                // that, an interval of 0.5 toggles twice a second, giving one on-off cycle per
                // second.
                _FlashTimer -= Time.deltaTime;
                if (_FlashTimer <= 0.0f)
                {
                    _FlashState = !_FlashState;

                    if (showPrimaryCaution && _LightEffectSet_Primary != null && !_CautionFlashSecondaryOnly)
                    {
                        _LightEffectSet_Primary.SetLightEffectsOn(_CurrentSignalPrimary, _FlashState);
                    }
                    if (showSecondaryCaution && _LightEffectSet_Secondary != null)
                    {
                        _LightEffectSet_Secondary.SetLightEffectsOn(_CurrentSignalSecondary, _FlashState);
                    }

                    // A zero or negative interval falls back to 0.5 seconds rather than reloading
                    // a timer that would expire every frame.
                    _FlashTimer = _FlashInterval <= 0.0f ? 0.5f : _FlashInterval;
                    _Dirty = true;
                }
            }
        }
    }

    public override void Initialize()
    {
        if (!_InitializedEffects)
        {
            _InitializedEffects = true;

            if (_LightEffectSet_Primary != null)
            {
                _LightEffectSet_Primary.Initialize();
            }
            if (_LightEffectSet_Secondary != null)
            {
                _LightEffectSet_Secondary.Initialize();
            }

            SetSignalOnExclusively(_InitialSignal);
            // SetSignalOnExclusively switched the secondary set off, so its signal, TURN_STOP too,
            // is turned on again.
            if (_InitialSignalSecondary != SignalType.NONE)
            {
                SetSignalOn(_InitialSignalSecondary, true);
            }

            base.Initialize();	// Impacts this.IsInitialized()
        }
    }

    public bool HasTurnSignal()
    {
        return (_LightEffectSet_Primary != null && _LightEffectSet_Primary.HasTurnSignal()) ||
            (_LightEffectSet_Secondary != null && _LightEffectSet_Secondary.HasTurnSignal());
    }

    public LightEffect GetLightEffectForSignal(SignalType signal)
    {
        LightEffect result = null;

        if (signal != SignalType.NONE)
        {
            LightEffectSet lightEffectSet = null;
            // NONE was excluded above. Every non-primary type, the turns included, is looked up in
            // the secondary set.
            if (SignalUtils.IsPrimary(signal))
            {
                lightEffectSet = _LightEffectSet_Primary;
            }
            else
            {
                lightEffectSet = _LightEffectSet_Secondary;
            }
            if (lightEffectSet != null)
            {
                result = lightEffectSet.GetLightEffect(signal);
            }
        }
        return result;
    }

    public bool IsSignalOn(SignalType signal)
    {
        LightEffect lightEffect = GetLightEffectForSignal(signal);
        return lightEffect != null && lightEffect.IsOn();
    }

    /// <summary>
    /// Turns on or off a signal independent of other signals. Keeps track of last signal.
    /// </summary>
    /// <param name="signal"></param>
    /// <param name="onState"></param>
    public void SetSignalOn(SignalType signal, bool onState)
    {
        // Only the set matching the signal's kind is touched, and only if it is assigned. The
        // current-signal field records the signal even when onState is false.
        bool isPrimary = SignalUtils.IsPrimary(signal);
        if (_LightEffectSet_Primary != null && isPrimary )
        {
            _LightEffectSet_Primary.SetLightEffectsOn(signal, onState);
            _CurrentSignalPrimary = signal;
            _Dirty = true;
        }
        if (_LightEffectSet_Secondary != null && !isPrimary)
        {
            _LightEffectSet_Secondary.SetLightEffectsOn(signal, onState);
            _CurrentSignalSecondary = signal;
            _Dirty = true;
        }
    }

    public void SetSignalOnExclusively(SignalType signal)
    {
        // Both records are reset to the stop states first, so the set that does not receive the
        // signal reports STOP or TURN_STOP afterwards.
        _CurrentSignalPrimary = SignalType.STOP;
        _CurrentSignalSecondary = SignalType.TURN_STOP;
        bool isPrimary = SignalUtils.IsPrimary(signal);

        if (_LightEffectSet_Primary != null)
        {
            // Each assigned set is cleared, even when the signal belongs to the other set.
            _LightEffectSet_Primary.SetLightEffectsOff();
            if (isPrimary)
            {
                _LightEffectSet_Primary.SetLightEffectsOn(signal, true);
                _CurrentSignalPrimary = signal;
            }
        }
        if (_LightEffectSet_Secondary != null)
        {
            _LightEffectSet_Secondary.SetLightEffectsOff();
            if (!isPrimary)
            {
                _LightEffectSet_Secondary.SetLightEffectsOn(signal, true);
                _CurrentSignalSecondary = signal;
            }
        }
        _Dirty = true;
    }

    void UpdateSignalEffects()
    {
        if (_LightEffectSet_Primary != null)
        {
            _LightEffectSet_Primary.UpdateLightEffects();
        }
        if (_LightEffectSet_Secondary != null)
        {
            _LightEffectSet_Secondary.UpdateLightEffects();
        }
    }

    public override void UpdatePowerLevel()
    {
        if (_LightEffectSet_Primary != null)
        {
            // For example, PowerLevel 0.8 with modulation 0.5 sends 0.4 to each set. Only the two
            // assigned sets are updated here, and their UpdateLightEffects call waits for Update
            // through _Dirty.
            _LightEffectSet_Primary.UpdatePowerLevel(PowerLevel * _PowerModulation);
        }
        if (_LightEffectSet_Secondary != null)
        {
            _LightEffectSet_Secondary.UpdatePowerLevel(PowerLevel * _PowerModulation);
        }
        _Dirty = true;
    }

    // Called by another class to give general control over all power levels
    public void SetPowerModulation(float modulation)
    {
        // Exact float comparison: the same value is skipped, and any other value recomputes both
        // sets.
        if (_PowerModulation != modulation)
        {
            _PowerModulation = modulation;
            UpdatePowerLevel();
        }
    }

    public float GetPowerModulation()
    {
        return _PowerModulation;
    }

}
