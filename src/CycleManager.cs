/*
 * Steps a traffic-signal sequence through its phases on a per-frame timer and pushes each phase's
 * signals to the listed actors. Update initializes lazily on first use, leaving the phase index
 * one past the end so the cycle starts in all-stop. Phases advance only after Reset starts phase
 * 0, either at once or after a delay that Update counts down. Each phase change calls
 * UpdateSignals, which sets every actor to its group's primary signal exclusively and turns on its
 * secondary signal.
 */
using UnityEngine;
using System.Collections.Generic;

public class CycleManager : MonoBehaviour 
{
	public SignalSequence _Sequence;
	public SignalActor[] _SignalActors = new SignalActor[0];

	private int _PhaseIndex = 0;
	private float _PhaseTimer = 0.0f;
	private float _ResetTimer = 0.0f;
	
	private bool _Initialized = false;


	//------------------
	// Init/Term
	//------------------
	void Start() 
	{
		//We delay initialization until this class is actually used in the scene
		// to allow other scene objects initialize/connect first.
	}
	
	public bool IsInitialized()
	{
		return _Initialized;
	}
	
	public bool Initialize()
	{
		// While no sequence is assigned, the flag stays false, so every Update call repeats this
		// and sets every actor to STOP plus TURN_STOP.
		if ( _Initialized == false )
		{
			if ( _Sequence != null )
			{
				_Sequence.Initialize();
				
				_PhaseIndex = _Sequence.GetLength();//Set this out of bounds to force all stop
				
				_Initialized = true;
			}
			
			UpdateSignals();
		}
		
		return _Initialized;
	}
	

	//------------------
	// Main Loop
	//------------------
	void Update() 
	{
		if ( Initialize() == false )
		{
			return;
		}
		
		if ( IsAllStop() == false )
		{
			// A phase whose timer is zero or less would never advance, which is why new phases
			// replace such times with 0.01.
			if ( _PhaseTimer > 0.0f )
			{
				_PhaseTimer -= Time.deltaTime;
				
				if ( _PhaseTimer <= 0.0f )
				{
					IncrementPhase();
				}
			}
		}
		else 
		{
			// The reset delay only counts down while the cycle is in all-stop.
			if ( _ResetTimer > 0.0f )
			{
				_ResetTimer -= Time.deltaTime;
				if ( _ResetTimer <= 0.0f )
				{
					_ResetTimer = 0.0f;
					
					Reset_Internal();
				}
			}
		}
	}

	//------------------
	// Init/Term
	//------------------
	public bool IsDelayedResetActive()
	{
		return _ResetTimer > 0.0f;
	}
	
	public bool IsAllStop()
	{
		// A missing sequence counts as all-stop, so UpdateSignals falls back to the default
		// signals.
		return (_Sequence == null) || (_PhaseIndex >= _Sequence.GetLength());
	}
	
	public void Reset( float delay = 0.0f )
	{
		if ( delay == 0.0f )
		{
			Reset_Internal();
		}
		else
		{
			// A negative delay waits by its magnitude; for example, Reset(-2) resets after 2
			// seconds.
			_ResetTimer = Mathf.Abs( delay );
		}
	}
	
	private void Reset_Internal()
	{
		_PhaseIndex = 0;		
		// Needs an assigned sequence that has a phase 0.
		_PhaseTimer = _Sequence.GetPhase(0)._Time;
		
		if ( _PhaseTimer <= 0.0f )
		{
			Debug.LogWarning( "No phase time set in CycleManager for first phase." );
			_PhaseTimer = 0.01f;//We need this set so the phase goes to the second phase
		}
		
		UpdateSignals();
	}
	
	public int GetPhaseIndex()
	{
		return _PhaseIndex;
	}
	
	private void IncrementPhase()
	{
		// Stepping past the last phase makes the index equal the length, so the cycle stays in
		// all-stop until the next Reset.
		++_PhaseIndex;
		
		if ( _Sequence.IsPhaseValid( _PhaseIndex ) == true )
		{
			_PhaseTimer = _Sequence.GetPhase(_PhaseIndex)._Time;
			
			if ( _PhaseTimer <= 0.0f )
			{
				Debug.LogWarning( "No phase time set in CycleManager for new phase." );
				_PhaseTimer = 0.01f;//We need this set so the phase goes to the second phase
			}
		}

		UpdateSignals();
	}
	
	private void UpdateSignals()
	{
		SignalType primarySignal = SignalType.STOP;
		SignalType secondarySignal = SignalType.TURN_STOP;
		
		SignalPhase phase = null;
		
		if ( IsAllStop() == false )
		{
			phase = _Sequence.GetPhase(_PhaseIndex);
		}

		foreach ( SignalActor signalActor in _SignalActors )
		{
			if ( phase != null )
			{
				// A BOTH phase gives the group A signals to every actor, whatever its group.
				if ( (signalActor._Group == SignalGroup.GROUP_A) || (phase._Groups == SignalGroup.BOTH) )
				{
					primarySignal = phase._SignalPrimary_A;
					secondarySignal = phase._SignalSecondary_A;
				}
				else
				{
					primarySignal = phase._SignalPrimary_B;
					secondarySignal = phase._SignalSecondary_B;
				}
			}
	
			// With no phase, the STOP and TURN_STOP defaults are applied.
			signalActor.SetSignalOnExclusively(primarySignal);
			signalActor.SetSignalOn(secondarySignal, true);
		}
	}

	public bool HasSignalsForGroup( SignalGroup group )
	{
		bool hasSignals = false;
		foreach (SignalActor signalActor in _SignalActors)
		{
			if ( signalActor._Group == group )
			{
				hasSignals = true;
				break;
			}
		}

		return hasSignals;
	}

	public List<SignalActor> RemoveSignalActorsByGroup( SignalGroup group )
	{
		List<SignalActor> removeSignalActors = new List<SignalActor>();
		List<SignalActor> keepSignalActors = new List<SignalActor>();

		foreach (SignalActor signalActor in _SignalActors)
		{
			if ( signalActor._Group == group )
			{
				removeSignalActors.Add(signalActor);
			}
			else
			{
				keepSignalActors.Add(signalActor);
			}
		}

		// Kept actors keep their order; the removed ones are returned so AddSignalActors can
		// append them later.
		_SignalActors = keepSignalActors.ToArray();

		return removeSignalActors;
	}
	
	public void AddSignalActors( List<SignalActor> signalActors )
	{
		List<SignalActor> updatedSignalActors = new List<SignalActor>(_SignalActors);

		foreach (SignalActor signalActor in signalActors)
		{
			updatedSignalActors.Add(signalActor);
		}

		_SignalActors = updatedSignalActors.ToArray();
	}
	
	public void SwapGroups()
	{
		foreach ( SignalActor signalActor in _SignalActors )
		{
			if ( signalActor._Group == SignalGroup.GROUP_A )
			{
				// Actors in any group other than A or B are left unchanged.
				signalActor._Group = SignalGroup.GROUP_B;
			}
			else if ( signalActor._Group == SignalGroup.GROUP_B )
			{
				signalActor._Group = SignalGroup.GROUP_A;
			}
		}
	}
}
