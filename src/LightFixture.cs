/*
 * Holds a power level for a light and pushes it to every LightEffectSet found under this object,
 * and setting PowerLevel pushes the new value at once. Initialization is lazy: the first Update
 * applies the inspector's initial level a single time. Subclasses override Initialize and
 * UpdatePowerLevel to bring in their own effect sets.
 */
using UnityEngine;

public class LightFixture : MonoBehaviour 
{
    private bool _Initialized = false;

    // Set via inspector
    public float _InitialPowerLevel = 1.0f;

    private float _PowerLevel = 1.0f;
    public float PowerLevel
    {
        get { return _PowerLevel; }
        set
        {
            _PowerLevel = value;
            UpdatePowerLevel();
        }
    }


    void Start() 
    {
        UpdatePowerLevel();
    }

    public virtual void Update() 
	{ 
        EnsureInitialized();
	}

    public virtual void Initialize()
    {
        if (!_Initialized)
        {
            _Initialized = true;
            // Goes through the property setter, so the initial level reaches the effect sets in
            // this same call.
            PowerLevel = _InitialPowerLevel;
        }
    }

    public bool IsInitialized()
    {
        return _Initialized;
    }

    public void EnsureInitialized()
    {
        if (!_Initialized)
        {
            Initialize();
        }
    }

    public virtual void UpdatePowerLevel()
    {
        LightEffectSet[] lightEffectSets = GetComponentsInChildren<LightEffectSet>();
        foreach (LightEffectSet ls in lightEffectSets)
        {
            ls.UpdatePowerLevel(_PowerLevel);
            ls.UpdateLightEffects();
        }
    }

}
