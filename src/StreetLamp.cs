/*
 * A light fixture with one effect set, which is initialized before the base initialization applies
 * the initial power level.
 */
using UnityEngine;


public class StreetLamp : LightFixture
{
    public LightEffectSet _LightEffectSet;


	void Start()
	{
	}

    public override void Update()
    {
        base.Update();
    }

    public override void Initialize()
    {
        if (!IsInitialized())
        {
            if (_LightEffectSet != null)
            {
                _LightEffectSet.Initialize();
            }
            base.Initialize();
        }
    }

}
