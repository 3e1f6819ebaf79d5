/*
 * Controls one bulb's output, mapping its power level and on state onto a Light's intensity and
 * onto one channel of an emissive mask color on a material. SetPowerLevel applies changes
 * immediately, while SetOn only records the state until the next update. When _MaterialAutoUpdate
 * is off, the material channel is left for an owning LightEffectSet to write.
 */
using UnityEngine;

public class LightEffect : MonoBehaviour 
{
    public const string NAME_MASK_SCALARS = "_EmissionMaskScalars";

    // Defines the broad lighting signal of the bulb, such as GO, STOP, CAUTION
    public SignalType _SignalType;

    // Which lighting system to use
    public Light _Light;
    public float _PowerLevel;

    // Use material-based lighting instead
    public MaterialEmissiveMaskChannel _MaterialEmissiveMaskChannel;
    public Material _EmissiveMaterial;
    
    public bool _OnState = true;
    public float _IntensityScale = 1.0f;
    public bool _MaterialAutoUpdate = true;
	
    private bool _Initialized = false;

	void Start () 
    {
    }
	
	void Update () 
    {
	}

    public void UpdateEffects()
    {
        if (_MaterialAutoUpdate)
        {
            UpdateMaterial();
        }

        UpdateLight();

        _Initialized = true;
    }

    public void UpdateLight()
    {
        if (_Light != null)
        {
            // Example: scale 2 and power 1.5 give intensity 3 when on, and 0 when off.
            _Light.intensity = _IntensityScale * (_OnState ? _PowerLevel : 0.0f);
        }
    }

    void UpdateMaterial()
    {
        if (_EmissiveMaterial != null) 
        {
            // Reads the whole color and changes one channel, so other bulbs sharing the material
            // keep their channels; _IntensityScale does not apply on this path.
            Color matEffects = _EmissiveMaterial.GetColor(NAME_MASK_SCALARS);
            float effect = _OnState ? _PowerLevel : 0.0f;
            
            switch (_MaterialEmissiveMaskChannel)
            {
                case MaterialEmissiveMaskChannel.RED:
                    matEffects.r = effect;
                    break;
                case MaterialEmissiveMaskChannel.GREEN:
                    matEffects.g = effect;
                    break;
                case MaterialEmissiveMaskChannel.BLUE:
                    matEffects.b = effect;
                    break;
                case MaterialEmissiveMaskChannel.ALPHA:
                    matEffects.a = effect;
                    break;
                default: break;
            }

            _EmissiveMaterial.SetColor(NAME_MASK_SCALARS, matEffects);
        }
    }

	public void SetPowerLevel(float powerLevel)
	{
        // The first call always applies, even with an unchanged value; after that only a change
        // triggers updates.
        if (!_Initialized || _PowerLevel != powerLevel)
        {
            _PowerLevel = powerLevel;
            UpdateEffects();
        }
	}

    public float GetPowerLevel()
    {
        return _PowerLevel;
    }

    public void SetOn(bool onState)
    {
        _OnState = onState;
    }

    public bool IsOn()
    {
        // A bulb at zero power counts as off even when its on state is set.
        return _OnState && _PowerLevel > 0;
    }
}
