/*
 * Drives the Intersection scene through Play and checks its signal timing by reading each light's
 * Light intensity at chosen moments of scene time. Actor, Intensity and Lit turn a signal actor's
 * lights into a string such as "STOP+TURN_GO", and At steps as many frames as reach an absolute
 * time, so the At calls within a run must go forward. Tests start the scene, may change sequences
 * or settings before the first step, then compare what lights, cycle managers and sequences show
 * against the planned phases and their times.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class IntersectionTests
{
	static SignalActor Actor(string name)
	{
		return Play.Get<SignalActor>("Intersection/" + name);
	}

	static float Intensity(string name, SignalType signal)
	{
		return Actor(name).GetLightEffectForSignal(signal)._Light.intensity;
	}

	// The signals a light shows, read from its Light intensities (the turn-stop arrow left out).
	static string Lit(string name)
	{
		// The array order fixes the order of the joined names, so a turn arrow always follows the
		// main signal.
		SignalType[] shown = { SignalType.GO, SignalType.CAUTION, SignalType.STOP, SignalType.TURN_GO, SignalType.TURN_CAUTION };
		return string.Join("+", shown.Where(signal => Intensity(name, signal) > 0));
	}

	static void At(double seconds)
	{
		// Counts frames from the current Engine.time, rounded to the nearest frame, so At(21.2)
		// after At(20.9) steps only the frames for 0.3 s; a time earlier than now gives a negative
		// count.
		Play.Run(((int)System.Math.Round((seconds - Engine.time) / Engine.FrameTime)).ToString());
	}

	static Color Mask(string renderer, int material)
	{
		return Play.Get<Renderer>(renderer).sharedMaterials[material].GetColor(LightEffect.NAME_MASK_SCALARS);
	}

	[Fact]
	public void NorthAndEastCyclesAlternateWithCrosswalkLeadAndAProtectedTurn()
	{
		Play.Start("Intersection");
		// At 1 s only the NE and SW crosswalks walk, ahead of all traffic, and TrafficLightEast's
		// turn-stop arrow, left out of Lit, is lit at full intensity.
		At(1);
		Assert.Equal("GO", Lit("CrosswalkNE"));
		Assert.Equal("GO", Lit("CrosswalkSW"));
		Assert.Equal("STOP", Lit("CrosswalkNW"));
		Assert.Equal("STOP", Lit("TrafficLightNorth"));
		Assert.Equal("STOP", Lit("TrafficLightEast"));
		Assert.Equal(1, Intensity("TrafficLightEast", SignalType.TURN_STOP));
		At(4);
		Assert.Equal("GO", Lit("TrafficLightNorth"));
		Assert.Equal("GO", Lit("TrafficLightSouth"));
		Assert.Equal("STOP", Lit("TrafficLightWest"));
		// The walk has ended; the GO phase was stretched from 15 s to 18 s to keep clear of the turn.
		At(19);
		Assert.Equal("STOP", Lit("CrosswalkNE"));
		Assert.Equal("GO", Lit("TrafficLightNorth"));
		At(23);
		Assert.Equal("CAUTION", Lit("TrafficLightSouth"));
		At(27);
		// North's GO has ended and its protected turn arrow shows while south holds STOP.
		Assert.Equal("STOP+TURN_GO", Lit("TrafficLightNorth"));
		Assert.Equal("STOP", Lit("TrafficLightSouth"));
		At(36);
		Assert.Equal("STOP", Lit("TrafficLightNorth"));
		Assert.Equal("STOP", Lit("TrafficLightEast"));
		// After the north cycle, the other crosswalks walk from about 38.5 s while east and west
		// still stop, and east and west go by 41 s.
		At(38.5);
		Assert.Equal("GO", Lit("CrosswalkNW"));
		Assert.Equal("GO", Lit("CrosswalkSE"));
		Assert.Equal("STOP", Lit("TrafficLightEast"));
		At(41);
		Assert.Equal("GO", Lit("TrafficLightEast"));
		Assert.Equal("GO", Lit("TrafficLightWest"));
		Assert.Equal("STOP", Lit("TrafficLightNorth"));
	}

	[Fact]
	public void SequenceBuildsGroupedPhasesAndAnswersLookups()
	{
		Play.Start("Intersection");
		SignalSequence sequence = new GameObject("Sequence").AddComponent<SignalSequence>();
		// Times 5, 3, 4, 2 give phase offsets 0, 5, 8, 12 and a total of 14; shared index 2 makes
		// phases 0 and 1 A's, phase 2 shared and phase 3 B's.
		sequence._SignalTimes = new float[] { 5, 3, 4, 2 };
		sequence._ABSharedIndex = 2;
		sequence._Signals_Primary_A = new[] { SignalType.GO, SignalType.CAUTION };
		sequence._Signals_Secondary_A = new[] { SignalType.TURN_GO };
		sequence._Signals_Primary_B = new[] { SignalType.GO, SignalType.STOP, SignalType.GO, SignalType.CAUTION };
		sequence.Initialize();

		Assert.Equal(new[] { SignalGroup.GROUP_A, SignalGroup.GROUP_A, SignalGroup.BOTH, SignalGroup.GROUP_B },
			Enumerable.Range(0, 4).Select(i => sequence.GetPhase(i)._Groups));
		// Missing entries keep STOP and TURN_STOP; group A phases keep the default B signals.
		Assert.Equal(SignalType.STOP, sequence.GetPhase(2)._SignalPrimary_A);
		Assert.Equal(SignalType.TURN_STOP, sequence.GetPhase(1)._SignalSecondary_A);
		Assert.Equal(SignalType.STOP, sequence.GetPhase(0)._SignalPrimary_B);
		// B's first entry, GO, is not applied to A's phase 0, which keeps STOP for B; phase 2
		// takes B's GO.
		Assert.Equal(SignalType.GO, sequence.GetPhase(2)._SignalPrimary_B);

		SignalSequence.PhaseIndices go = sequence.GetPhaseIndicesWithSignal(SignalType.GO);
		// GO first shows for A in phase 0 at offset 0 and for B in phase 2, at 5 + 3 = 8 s.
		Assert.Equal(new object[] { 0, 0f, 2, 8f }, new object[] { go.indexA, go.timeOffsetA, go.indexB, go.timeOffsetB });
		// No phase gives B a TURN_GO, which the index -1 reports.
		Assert.Equal(-1, sequence.GetPhaseIndicesWithSignal(SignalType.TURN_GO).indexB);
		Assert.Equal(8, sequence.GetPhaseTimeOffset(2));
		Assert.Equal(14, sequence.GetTotalTime());
		Assert.Equal(2, sequence.GetPhaseIndexWithNoTurnSignal());
		// A's total is its own and the shared phases, 5 + 3 + 4 = 12; B's is 4 + 2 = 6; BOTH with
		// both flags set counts only the shared 4 s.
		Assert.Equal(12, sequence.GetTotalTimeForGroup(SignalGroup.GROUP_A, false, false));
		Assert.Equal(6, sequence.GetTotalTimeForGroup(SignalGroup.GROUP_B, false, false));
		Assert.Equal(4, sequence.GetTotalTimeForGroup(SignalGroup.BOTH, true, true));
		// An index past the last phase still returns a phase, with STOP for A.
		Assert.Equal(SignalType.STOP, sequence.GetPhase(7)._SignalPrimary_A);

		SignalSequence shared = new GameObject("Shared").AddComponent<SignalSequence>();
		shared._SignalTimes = new float[] { 1, 1 };
		shared.Initialize();
		// Without a shared index set, both phases of this two-phase sequence belong to both
		// groups.
		Assert.All(Enumerable.Range(0, 2), i => Assert.Equal(SignalGroup.BOTH, shared.GetPhase(i)._Groups));
		// A GO both groups show counts for either group alone.
		shared.GetPhase(0)._SignalPrimary_A = shared.GetPhase(0)._SignalPrimary_B = SignalType.GO;
		Assert.Equal(1, shared.GetTotalTimeForGroup(SignalGroup.GROUP_A, false, true));
	}

	[Fact]
	public void CycleRunsEachPhaseForItsTimeThenHoldsAllStop()
	{
		Play.Start("Intersection");
		CycleManager north = Play.Get<CycleManager>("NorthTrafficCycle");
		At(2);
		Assert.True(north.IsAllStop() && north.IsDelayedResetActive());
		At(3.5);
		// Phase 0 starts about 3 s in and runs the stretched 18 s, so 20.9 and 21.2 straddle its
		// end; the later checks sit 0.2 s after the changes near 25, 31 and 34 s.
		Assert.Equal(0, north.GetPhaseIndex());
		At(20.9);
		Assert.Equal(0, north.GetPhaseIndex());
		At(21.2);
		Assert.Equal(1, north.GetPhaseIndex());
		At(25.2);
		Assert.Equal(2, north.GetPhaseIndex());
		At(31.2);
		Assert.Equal(3, north.GetPhaseIndex());
		At(34.2);
		// Once phase 3 ends the north cycle holds all stop without a delayed reset, and the east
		// cycle's delayed reset begins between 36.9 and 37.2 s.
		Assert.True(north.IsAllStop());
		Assert.False(north.IsDelayedResetActive());
		CycleManager east = Play.Get<CycleManager>("EastTrafficCycle");
		At(36.9);
		Assert.False(east.IsDelayedResetActive());
		At(37.2);
		Assert.True(east.IsDelayedResetActive());
	}

	[Fact]
	public void TrafficLightsAreGroupedByFacingAndCrosswalksBySide()
	{
		Play.Start("Intersection");
		At(1);
		Dictionary<string, SignalGroup> groups = new Dictionary<string, SignalGroup>
		{
			{ "TrafficLightNorth", SignalGroup.GROUP_A }, { "TrafficLightSouth", SignalGroup.GROUP_B },
			{ "TrafficLightEast", SignalGroup.GROUP_A }, { "TrafficLightWest", SignalGroup.GROUP_B },
			{ "CrosswalkNE", SignalGroup.GROUP_A }, { "CrosswalkSW", SignalGroup.GROUP_B },
			{ "CrosswalkSE", SignalGroup.GROUP_A }, { "CrosswalkNW", SignalGroup.GROUP_B },
		};
		Assert.All(groups, g => Assert.Equal(g.Value, Actor(g.Key)._Group));
		Assert.Equal(new[] { Actor("TrafficLightNorth"), Actor("TrafficLightSouth") }, Play.Get<CycleManager>("NorthTrafficCycle")._SignalActors);
		Assert.Equal(new[] { Actor("TrafficLightEast"), Actor("TrafficLightWest") }, Play.Get<CycleManager>("EastTrafficCycle")._SignalActors);
		Assert.Equal(new[] { Actor("CrosswalkNE"), Actor("CrosswalkSW") }, Play.Get<CycleManager>("NorthCrosswalkCycle")._SignalActors);
	}

	[Fact]
	public void LaterTurnStretchesGoAndTheWalkIsScaledToFit()
	{
		Play.Start("Intersection");
		At(1);
		SignalSequence traffic = Play.Get<CycleManager>("NorthTrafficCycle")._Sequence;
		SignalSequence crosswalk = Play.Get<CycleManager>("NorthCrosswalkCycle")._Sequence;
		// The cycle's own copy of traffic phase 0 is stretched from 15 to 18 s while the shared
		// TrafficSequence keeps 15, and the walk of 13 s plus its 5 s warning fills the same 18 s.
		Assert.Equal(18, traffic.GetPhase(0)._Time);
		Assert.Equal(13, crosswalk.GetPhase(0)._Time);
		Assert.Equal(5, crosswalk.GetPhase(1)._Time);
		Assert.Equal(15, Play.Get<SignalSequence>("TrafficSequence").GetPhase(0)._Time);

		// The same when both groups turn in that phase.
		Play.Start("Intersection");
		SignalSequence turns = Play.Get<SignalSequence>("TrafficSequence");
		// These edits come after Start but before the first step, and they still shape the cycles
		// built by 1 s.
		turns._ABSharedIndex = 2;
		turns._Signals_Secondary_B = turns._Signals_Secondary_A;
		At(1);
		Assert.Equal(18, Play.Get<CycleManager>("NorthTrafficCycle")._Sequence.GetPhase(0)._Time);
	}

	[Fact]
	public void LeadingTurnDelaysTheCrosswalkToTheFirstGoWithoutATurn()
	{
		Play.Start("Intersection");
		SignalSequence traffic = Play.Get<SignalSequence>("TrafficSequence");
		// Phases here are a 6 s turn GO, a 3 s turn caution, then 15 s of GO; the walk waits for
		// that first GO without a turn and is cut to 15 - 5 = 10 s, so its 5 s warning ends with
		// the GO.
		traffic._SignalTimes = new float[] { 6, 3, 15, 4 };
		traffic._Signals_Primary_A = new[] { SignalType.STOP, SignalType.STOP, SignalType.GO, SignalType.CAUTION };
		traffic._Signals_Secondary_A = new[] { SignalType.TURN_GO, SignalType.TURN_CAUTION, SignalType.TURN_STOP, SignalType.TURN_STOP };
		traffic._Signals_Primary_B = traffic._Signals_Primary_A;
		traffic._Signals_Secondary_B = new[] { SignalType.TURN_STOP, SignalType.TURN_STOP, SignalType.TURN_STOP, SignalType.TURN_STOP };
		At(1);
		Assert.Equal("STOP+TURN_GO", Lit("TrafficLightNorth"));
		Assert.Equal("STOP", Lit("CrosswalkNE"));
		At(9.5);
		Assert.Equal("GO", Lit("TrafficLightNorth"));
		Assert.Equal("GO", Lit("CrosswalkNE"));
		Assert.Equal(10, Play.Get<CycleManager>("NorthCrosswalkCycle")._Sequence.GetPhase(0)._Time);
	}

	[Fact]
	public void SettingsOverrideTheManagersTimesReversalAndLights()
	{
		Play.Start("Intersection");
		IntersectionSettings settings = Play.Get<IntersectionSettings>("Intersection");
		settings._DelayBetweenCycles = 1;
		settings._CrosswalkLeadInterval = 2;
		settings._CrosswalkWarnTime = 4;
		settings._OverrideReverseCycleOptions = true;
		settings._ReverseCycleNorth = true;
		settings._FlashYellowArrows = false;
		settings._OverrideLightIntensity = true;
		settings._OverrideLightIntensityScale = 2;
		// All overrides are set before the first step, which is when the manager takes them.
		At(1);
		IntersectionManager manager = Play.Get<IntersectionManager>("Intersection");
		Assert.Equal(new object[] { 1f, 2f, 4f, true }, new object[] { manager._TimeBetweenCycles, manager._CrosswalkLeadTime, manager._CrosswalkWarnTime, manager._ReverseCycleNorth });
		Assert.Equal(SignalGroup.GROUP_B, Actor("TrafficLightNorth")._Group);
		Assert.Equal(SignalGroup.GROUP_A, Actor("TrafficLightSouth")._Group);
		Assert.False(Actor("TrafficLightNorth")._CautionFlashEnabled);
		// A warn time of 4 becomes the crosswalk's second phase, and a scale of 2 doubles the lit
		// GO's intensity to 2.
		Assert.Equal(4, Play.Get<CycleManager>("NorthCrosswalkCycle")._Sequence.GetPhase(1)._Time);
		Assert.Equal(2, Intensity("CrosswalkNE", SignalType.GO));
		At(2.5);
		// The shorter delay and lead bring north's GO before 2.5 s, where the default run shows it
		// only by 4 s.
		Assert.Equal("GO", Lit("TrafficLightNorth"));
	}

	[Fact]
	public void CautionBlinksEachFlashIntervalWhereFlashingIsOn()
	{
		Play.Start("Intersection");
		At(14);
		// Two reads half a second apart must differ and one must hold CAUTION, which shows the
		// walk warning blinking rather than steady.
		string walkWarning = Lit("CrosswalkNE");
		At(14.5);
		Assert.NotEqual(walkWarning, Lit("CrosswalkNE"));
		Assert.Contains("CAUTION", walkWarning + Lit("CrosswalkNE"));
		// A traffic light flashes only its turn arrow.
		At(22);
		// The main caution stays lit across both reads.
		Assert.Equal("CAUTION", Lit("TrafficLightNorth"));
		At(22.5);
		Assert.Equal("CAUTION", Lit("TrafficLightNorth"));
		At(32);
		string arrow = Lit("TrafficLightNorth");
		At(32.5);
		Assert.NotEqual(arrow, Lit("TrafficLightNorth"));
		Assert.Contains("TURN_CAUTION", arrow + Lit("TrafficLightNorth"));
	}

	[Fact]
	public void PowerLevelReachesLightsMasksAndEveryLodWhenTheFrameChanges()
	{
		Play.Start("Intersection");
		At(5);
		string lod0 = "Intersection/TrafficLightNorth/LOD0";
		string lod1 = "Intersection/TrafficLightNorth/LOD1";
		// Each LOD renders its own instanced copy of the lamp material, so masks must be written
		// to every copy; the two copies compared here match.
		Assert.Equal("SignalLamps (Instance)", Play.Get<Renderer>(lod0).sharedMaterials[0].name);
		Assert.NotSame(Play.Get<Renderer>(lod0).sharedMaterials[0], Play.Get<Renderer>(lod1).sharedMaterials[0]);
		Assert.Equal(new Color(0, 0, 1, 0), Mask(lod0, 0));
		Assert.Equal(new Color(1, 0, 0, 0), Mask(lod0, 1));
		Assert.Equal(Mask(lod0, 0), Mask(lod1, 0));

		// Power 0.5 scales the lit GO and its mask to 0.5, leaves the unlit STOP at 0, and reaches
		// the street lamp's light and mask too.
		Play.Run("set LightFrame LightFrame _PowerLevel 0.5", "1");
		Assert.Equal(0.5f, Intensity("TrafficLightNorth", SignalType.GO));
		Assert.Equal(0, Intensity("TrafficLightNorth", SignalType.STOP));
		Assert.Equal(new Color(0, 0, 0.5f, 0), Mask(lod0, 0));
		Assert.Equal(new Color(0, 0, 0.5f, 0), Mask(lod1, 0));
		Assert.Equal(0.5f, Play.Get<Light>("StreetLamp/Bulb/NONE").intensity);
		Assert.Equal(new Color(0.5f, 0, 0, 0), Mask("StreetLamp/LOD0", 0));

		// The frame pushes again only when its own level changes.
		Actor("TrafficLightNorth").PowerLevel = 1;
		// The frame's level stays 0.5, so the actor's own 1 survives the step.
		Play.Run("2");
		Assert.Equal(1, Intensity("TrafficLightNorth", SignalType.GO));
	}

	[Fact]
	public void FreeCameraWalksTurnsAndKeepsItsPitchWithin85Degrees()
	{
		Play.Start("Intersection");
		Transform camera = Commands.Find("Camera").transform;
		// After one frame, 50 frames with Vertical at 1 walk the camera to z = -20.
		Play.Run("1", "axis Vertical 1", "50");
		Assert.Equal(-20, camera.position.z, 3);
		// With Fire1 held, a mouse 100 pixels right of x = 640 turns the yaw to 90°, after which
		// walking forward moves along x.
		Play.Run("axis Vertical 0", "axis Fire1 1", "mouse 740 360", "50");
		Assert.Equal(90, camera.eulerAngles.y, 1);
		Play.Run("axis Vertical 1", "axis Fire1 0", "50");
		Assert.Equal(10, camera.position.x, 2);
		// Moving 100 pixels up for 500 frames, then down for 1000, pins the pivot's pitch at 85°
		// and then at 275°, which is -85° wrapped into 0 to 360.
		Play.Run("axis Vertical 0", "axis Fire1 1", "mouse 640 260", "500");
		Assert.Equal(85, Commands.Find("Camera/Pivot").transform.localEulerAngles.x, 1);
		Play.Run("mouse 640 460", "1000");
		Assert.Equal(275, Commands.Find("Camera/Pivot").transform.localEulerAngles.x, 1);

		// A pivot tilted up at the start keeps its pitch on the first turn.
		Play.Start("Intersection");
		// 350 is -10° wrapped, inside the 85° limit, so the first turn must leave it unchanged.
		Play.Run("set Camera/Pivot Transform localEulerAngles 350,0,0", "axis Fire1 1", "mouse 640 360", "1");
		Assert.Equal(350, Commands.Find("Camera/Pivot").transform.localEulerAngles.x, 1);
	}
}
