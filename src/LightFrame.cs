/*
 * Sends one power level to every LightFixture below it, but only on the first Update and whenever
 * the inspector value changes afterwards.
 */
using UnityEngine;


public class LightFrame : MonoBehaviour
{
    public float _PowerLevel = 1.0f;

    private float _LastPowerLevel;
    private LightFixture[] _Lights = new LightFixture[0];
    private bool _Initialized;


    void Start()
    {
        // Fixtures are collected once at Start, so ones added later are not reached.
        if (_Lights.Length == 0) _Lights = GetComponentsInChildren<LightFixture>();
    }

    void Update()
    {
        if (!_Initialized || (_LastPowerLevel != _PowerLevel))
        {
            UpdateLights();
            _LastPowerLevel = _PowerLevel;
            _Initialized = true;
        }
    }

    void UpdateLights()
    {
        foreach (LightFixture light in _Lights)
        {
            light.PowerLevel = _PowerLevel;
        }
    }
}
