/*
 * Groups the bulbs of one signal that share an emissive material. Initialize swaps the material
 * reference for the per-renderer instance on LOD0 of the parent LODMaterialManager, hands it to
 * every bulb and turns off the bulbs' own material updates. SetLightEffectsOn and
 * SetLightEffectsOff change only on states; UpdateLightEffects then writes all bulb channels into
 * the one color in a single pass and copies the result to the other LODs.
 */
using UnityEngine;

public class LightEffectSet : MonoBehaviour 
{
    public LightEffect[] _LightEffects = new LightEffect[1];

    public Material _EmissiveLightMaterial = null;
    
    bool _Initialized = false;

    private LODMaterialManager _LODMgr;
    
	void Start () 
    {
        			
	}
	
	void Update () 
    {
		
	}

    public void Initialize()
    {
        if (!_Initialized)
        {
            // Set first, so any later call does nothing even when the lookups below fail.
            _Initialized = true;

            _LODMgr = GetComponentInParent<LODMaterialManager>();
            if (_LODMgr == null) 
            {
                Debug.LogError("Unable to access LODMaterialManager in the parent to synchronize dynamic material references for LODs.");
            } 
            else if (_EmissiveLightMaterial == null) 
            {
                Debug.LogError("Cannot find material instance in LODs without having a specified material reference.");
            }
            else
            {
                // In the LODMaterialManager (parent of this set), the materials created from a shared material will have a suffix of " (Instance)".
                // Search for that variant in the type instance's LOD materials, then update the lightEffect material reference for synchronization.
                string instanceMat = _EmissiveLightMaterial.name + " (Instance)";
                // Becomes null when LOD0 has no material with that name; bulbs then get null and
                // UpdateLightEffects writes nothing.
                _EmissiveLightMaterial = _LODMgr.FindMaterialWithName(instanceMat);
            }

            foreach (LightEffect lightEffect in _LightEffects)
            {
                if (lightEffect != null)
                {
                    lightEffect._EmissiveMaterial = _EmissiveLightMaterial;
                    lightEffect._MaterialAutoUpdate = false; // Will handle updates in one pass
                }
            }
        }
    }

    /// <summary>
    /// Returns the first bulb with that signal type, or null.
    /// </summary>
    public LightEffect GetLightEffect(SignalType signal)
    {
        LightEffect result = null;
        foreach (LightEffect effect in _LightEffects)
        {
            if (effect != null && effect._SignalType == signal)
            {
                result = effect;
                break;
            }
        }
        return result;
    }

    public void SetLightEffectsOff()
    {
        foreach (LightEffect effect in _LightEffects)
        {
            if (effect != null) effect.SetOn(false);
        }
    }

    /// <summary>
    /// Only records the state; lights and material change on the next UpdateLightEffects.
    /// </summary>
    public void SetLightEffectsOn(SignalType signal, bool onState = true)
    {
        foreach (LightEffect effect in _LightEffects)
        {
            if (effect != null && effect._SignalType == signal)
            {
                effect.SetOn(onState);
            }
        }
    }

    /// <summary>
    /// Uses SignalUtils.IsTurn on each bulb's signal type and stops at the first match.
    /// </summary>
    public bool HasTurnSignal()
    {
        bool result = false;
        foreach (LightEffect effect in _LightEffects)
        {
            if (effect != null && SignalUtils.IsTurn(effect._SignalType))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    public void UpdateLightEffects()
    {
        if (_EmissiveLightMaterial != null)
        {
            // Starts from the current color so channels with no bulb keep their values; if two
            // bulbs use one channel, the later one in the array wins.
            Color matEffects = _EmissiveLightMaterial.GetColor(LightEffect.NAME_MASK_SCALARS);
            foreach (LightEffect effect in _LightEffects)
            {
                if (effect == null) continue;
                effect.UpdateLight();

                // IsOn requires a positive power level, so bulbs that are off or at zero power
                // write 0.
                float powerLevel = effect.IsOn() ? effect._PowerLevel : 0.0f;
            
                switch (effect._MaterialEmissiveMaskChannel)
                {
                    case MaterialEmissiveMaskChannel.RED:
                        matEffects.r = powerLevel;
                        break;
                    case MaterialEmissiveMaskChannel.GREEN:
                        matEffects.g = powerLevel;
                        break;
                    case MaterialEmissiveMaskChannel.BLUE:
                        matEffects.b = powerLevel;
                        break;
                    case MaterialEmissiveMaskChannel.ALPHA:
                        matEffects.a = powerLevel;
                        break;
                    default: break;
                }
            }

            _EmissiveLightMaterial.SetColor(LightEffect.NAME_MASK_SCALARS, matEffects);
            if (_LODMgr != null)
            {
                // Pushes the edited LOD0 instance onto the same-named materials of the other LOD
                // renderers.
                _LODMgr.ReplaceLODMaterials(_EmissiveLightMaterial);
            }
        }
    }

    /// <summary>
    /// Each bulb updates its Light right away; with auto update turned off by Initialize, the
    /// material waits for UpdateLightEffects.
    /// </summary>
    public void UpdatePowerLevel(float powerLevel)
    {
        foreach (LightEffect effect in _LightEffects)
        {
            if (effect != null) effect.SetPowerLevel(powerLevel);
        }
    }
}
