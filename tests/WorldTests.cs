/*
 * Runs the first level through Play with scripted commands that set fields, trigger zones, collide
 * objects, click buttons and advance frames. It then reads state off the rider's bike, the enemy,
 * the two trucks and the junction signals. The helpers fetch the bike, the health kept on
 * ScriptObject's FunctionScript and the clip an Animation is playing, and Junction turns lamp
 * materials into colour names. Each frame is 0.02 s, so 50 frames make one second: 500 frames give
 * the ten-second enemy removal and about 1250 give the 25 s crash recovery.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
	static BikeController Bike { get { return Play.Get<BikeController>("Player"); } }

	static int Health { get { return Play.Get<FunctionScript>("ScriptObject").healthPower; } }

	static string Clip(string path)
	{
		return Play.Get<Animation>(path).playingClip;
	}

	[Fact]
	public void RiderTorqueSteeringAndAttackClipsFollowTheInputs()
	{
		Play.Start("Level1");
		WheelCollider front = Play.Get<WheelCollider>("Player/FrontWheel");
		WheelCollider rear = Play.Get<WheelCollider>("Player/RearWheel");
		// Speed is read from the rear wheel's rpm, so -500 reads as 90, and full throttle puts
		// -2000 torque on the rear wheel.
		Play.Run("1", "set Player BikeController accel 1", "set Player/RearWheel WheelCollider rpm -500", "1");
		Assert.Equal(-2000, rear.motorTorque);
		Assert.Equal(90, Bike.currentSpeed, 3);
		Play.Run("set Player BikeController steer 1", "1");
		Assert.Equal(4, front.steerAngle);
		Assert.Equal("drive-right", Clip("Player"));
		// Reverse throttle gives +500 torque, a quarter of the forward value, and steering left
		// mirrors both the angle and the clip.
		Play.Run("set Player BikeController steer -1", "set Player BikeController accel -1", "1");
		Assert.Equal(-4, front.steerAngle);
		Assert.Equal(500, rear.motorTorque);
		Assert.Equal("drive-left", Clip("Player"));
		Play.Run("set Player BikeController steer 0", "set Player BikeController accel 0", "1");
		Assert.Equal(0, front.steerAngle);
		Assert.Equal(0, rear.motorTorque);

		Play.Run("click Punch");
		Assert.Equal("drive-kick1", Clip("Player"));
		Play.Run("click Kick");
		Assert.Equal("drive-kick2", Clip("Player"));
	}

	/// <summary>
	/// Each case pairs a rear wheel rpm with the steer angle at full lock, and the angle falls from
	/// 10 to 4 as the speed read from the rpm grows.
	/// </summary>
	[Theory]
	[InlineData(-50, 10)]
	[InlineData(-150, 8)]
	[InlineData(-300, 6)]
	[InlineData(-500, 4)]
	public void SteerAngleNarrowsAsSpeedRises(int rpm, float angle)
	{
		Play.Start("Level1");
		Play.Run("1", "set Player BikeController steer 1", "set Player/RearWheel WheelCollider rpm " + rpm, "1");
		Assert.Equal(angle, Play.Get<WheelCollider>("Player/FrontWheel").steerAngle);
	}

	[Fact]
	public void FastBuildingHitsAndRollsCrashTheRiderWhoRecoversAfter25Seconds()
	{
		Play.Start("Level1");
		// A building hit at rpm -300 is too slow to crash the rider, while the same hit at -500
		// below does.
		Play.Run("1", "set Player/RearWheel WheelCollider rpm -300", "1", "collide Player Building");
		Assert.False(Bike.isCrashed);
		Play.Run("set Player/RearWheel WheelCollider rpm -500", "1", "collide Player Building", "1");
		Assert.True(Bike.isCrashed);
		Assert.Equal("crash", Clip("Player"));
		// The stand-up clip plays 501 frames after the crash, but the rider still counts as
		// crashed at 1249 frames (24.98 s) and has recovered by 1252.
		Play.Run("500");
		Assert.Equal("drive-crash-standup", Clip("Player"));
		Play.Run("748");
		Assert.True(Bike.isCrashed);
		Play.Run("3");
		Assert.False(Bike.isCrashed);

		// Leaning 70 to 110 degrees either way is held at 70; past that the bike has rolled over.
		Play.Run("set Player Transform localEulerAngles 0,0,100", "1");
		Assert.Equal(70, Bike.transform.localEulerAngles.z, 3);
		Assert.False(Bike.isCrashed);
		Play.Run("set Player Transform localEulerAngles 0,0,-100", "1");
		// The lean is held at -70, which Unity reports as 290 because it returns Euler angles from
		// 0 to 360.
		Assert.Equal(290, Bike.transform.localEulerAngles.z, 3);
		Assert.False(Bike.isCrashed);
		Play.Run("set Player Transform localEulerAngles 0,0,150", "1");
		Assert.True(Bike.isCrashed);
	}

	[Fact]
	public void EnemyFacesThePlayerAndFiresOnceASecondAndBulletsHurt()
	{
		Play.Start("Level1");
		// One frame in, the enemy has fired one bullet with three muzzle flashes and the AK47
		// one-shot, and it has turned to face the player.
		Play.Run("1");
		Assert.Equal(1, Play.Count("Bullet(Clone)"));
		Assert.Equal(3, Play.Count("Muzzle1(Clone)") + Play.Count("Muzzle2(Clone)") + Play.Count("Muzzle3(Clone)"));
		Assert.Equal("AK47", Play.Get<AudioSource>("Enemy").lastOneShot.name);
		Transform enemy = Commands.Find("Enemy").transform;
		Assert.True(Vector3.Dot(enemy.forward, (Commands.Find("Player").transform.position - enemy.position).normalized) > 0.99f);
		Play.Run("5");
		Assert.True(Commands.Find("Bullet(Clone)").transform.position.z < 28);
		// The second shot is absent 51 frames in and present 61 frames in, which is about one
		// second after the first.
		Play.Run("45");
		Assert.Equal(1, Play.Count("Bullet(Clone)"));
		Play.Run("10");
		Assert.Equal(2, Play.Count("Bullet(Clone)"));

		// The bullet that hits is destroyed, so only the newer bullet is left.
		Play.Run("collide Bullet(Clone) Player");
		Assert.Equal(430, Health);
		Assert.Equal(1, Play.Count("Bullet(Clone)"));
	}

	[Fact]
	public void EnemyBeyond50UnitsHoldsFireAndAMutedEnemyIsSilent()
	{
		Play.Start("Level1");
		PlayerPrefs.SetInt("Sound", 1);
		// With Sound stored as 1, the enemy's audio source is disabled and plays nothing, yet the
		// enemy still fires.
		Play.Run("1");
		Assert.False(Play.Get<AudioSource>("Enemy").enabled);
		Assert.Null(Play.Get<AudioSource>("Enemy").lastOneShot);
		Assert.Equal(1, Play.Count("Bullet(Clone)"));
		// The first bullet expires after 5 s and no other comes.
		Play.Run("set Enemy Transform position 0,0,200", "300");
		Assert.Equal(0, Play.Count("Bullet(Clone)"));
	}

	[Fact]
	public void DeadEnemyPlaysDeathAndIsGoneTenSecondsLater()
	{
		Play.Start("Level1");
		// Setting isDead switches the enemy to its Death clip on the next frame.
		Play.Run("1", "set Enemy EnemyScript isDead 1", "1");
		Assert.Equal("Death", Clip("Enemy"));
		// The enemy is still there 499 frames after death and is gone by 501, which is the 10 s
		// delay.
		Play.Run("498");
		Assert.Equal(1, Play.Count("Enemy"));
		Play.Run("2");
		Assert.Equal(0, Play.Count("Enemy"));
	}

	[Fact]
	public void TrucksDriveToTheirWaypointsAndAdvanceOncePerSecond()
	{
		Play.Start("Level1");
		Play.Run("100");
		TruckAI1Position1 truck = Play.Get<TruckAI1Position1>("Truck1");
		// After 2 s the first truck has reached a speed of 8 and moves along z while its x stays
		// at 10.
		Assert.Equal(8, truck.accelerate);
		Assert.True(truck.transform.position.z > 10);
		Assert.Equal(10, truck.transform.position.x, 2);
		Assert.True(Commands.Find("Truck2").transform.position.z > 10);

		// A repeated trigger of the same waypoint and a trigger of the other truck's waypoint both
		// leave the index at 1.
		Play.Run("trigger Truck1 Truck1_WayPoint1", "trigger Truck1 Truck1_WayPoint1", "trigger Truck1 Truck2_WayPoint1");
		Assert.Equal(1, truck.currentWayPoint);
		// The next waypoint, triggered one second (50 frames) later, does advance the index.
		Play.Run("50", "trigger Truck1 Truck1_WayPoint2");
		Assert.Equal(2, truck.currentWayPoint);
		float z = truck.transform.position.z;
		// Ten frames past its second waypoint, the truck's z is unchanged.
		Play.Run("10");
		Assert.Equal(z, truck.transform.position.z);
	}

	[Fact]
	public void TruckZonesChangeItsSpeedStateAndClip()
	{
		Play.Start("Level1");
		TruckAI1Position2 truck = Play.Get<TruckAI1Position2>("Truck2");
		// Each zone sets a numbered state, a clip and a random target speed: TurningLeft gives
		// state 3 with a target of 5 to 9, EndTurning gives state 5 with 15 to 19, and ReduceSpeed
		// gives state 2 with 10 to 14.
		Play.Run("1", "trigger Truck2 TurningLeft", "1");
		Assert.Equal(3, truck.state);
		Assert.InRange(truck.rand, 5, 9);
		Assert.Equal("drive-left", Clip("Truck2"));
		Play.Run("trigger Truck2 TurningRight", "1");
		Assert.Equal(4, truck.state);
		Assert.Equal("drive-right", Clip("Truck2"));
		Play.Run("trigger Truck2 EndTurning", "1");
		Assert.Equal(5, truck.state);
		Assert.InRange(truck.rand, 15, 19);
		Assert.Equal("drive-loop", Clip("Truck2"));
		// The 100 frames let the truck build speed above the slow zone's target, so the zone has
		// speed to take away.
		Play.Run("100", "trigger Truck2 ReduceSpeed", "1");
		Assert.Equal(2, truck.state);
		Assert.InRange(truck.rand, 10, 14);
		float speed = truck.accelerate;
		// While a truck is above its target in a ReduceSpeed zone, it loses 0.3 speed per frame.
		Play.Run("1");
		Assert.Equal(speed - 0.3f, truck.accelerate, 3);

		// A ReduceSpeed zone slows a truck to its target and no further; one under it keeps its speed.
		TruckAI1Position1 truck1 = Play.Get<TruckAI1Position1>("Truck1");
		// Truck1 stays at 8, under its target, while Truck2 settles within one 0.3 step of its own
		// target.
		Play.Run("trigger Truck1 ReduceSpeed", "150");
		Assert.InRange(truck.accelerate, truck.rand - 0.3f, truck.rand);
		Assert.Equal(8, truck1.accelerate);
	}

	[Fact]
	public void TruckEnginesFollowSoundAndGoQuietWhilePaused()
	{
		Play.Start("Level1");
		AudioSource engine = Play.Get<AudioSource>("Truck1");
		// The engine audio is on while playing with sound, off while paused, and off once Sound is
		// stored as 1.
		Play.Run("1");
		Assert.True(engine.enabled);
		Play.Run("click Pause", "1");
		Assert.False(engine.enabled);
		Play.Run("click Resume", "1");
		Assert.True(engine.enabled);
		PlayerPrefs.SetInt("Sound", 1);
		Play.Run("1");
		Assert.False(engine.enabled);
	}

	// The lit lamp of each post, read from its lamp materials.
	static string Junction(string junction, int posts)
	{
		// A post gives the names of its lit lamps with the trailing On removed, so a material
		// named GreenOn gives Green and an unlit post gives an empty entry.
		return string.Join(",", Enumerable.Range(1, posts).Select(i =>
		{
			string lit = "";
			foreach (string lamp in new[] { "GreenLight", "YellowLight", "RedLight" })
			{
				string material = Play.Get<Renderer>(junction + "/Post" + i + "/" + lamp).sharedMaterials[0].name;
				if (material.EndsWith("On")) lit += material.Substring(0, material.Length - 2);
			}
			return lit;
		}));
	}

	[Fact]
	public void JunctionPairsGoGreenFor25sThenYellowFor5sInTurn()
	{
		Play.Start("Level1");
		// 1200 frames is 24 s, inside the first pair's 25 s green, so posts 1 and 4 of the
		// three-way junction and posts 1 and 5 of the four-way junction are green.
		Play.Run("1200");
		Assert.Equal("Green,Red,Red,Green,Red,Red", Junction("Junction3", 6));
		Assert.Equal("Green,Red,Red,Red,Green,Red,Red,Red", Junction("Junction4", 8));
		// At 26 s the first pair is in its 5 s yellow.
		Play.Run("100");
		Assert.Equal("Yellow,Red,Red,Yellow,Red,Red", Junction("Junction3", 6));
		// At 31 s the next pair has green: posts 2 and 5 at the three-way junction and posts 2 and
		// 6 at the four-way junction.
		Play.Run("250");
		Assert.Equal("Red,Green,Red,Red,Green,Red", Junction("Junction3", 6));
		Assert.Equal("Red,Green,Red,Red,Red,Green,Red,Red", Junction("Junction4", 8));
		// 91 s: the three-way junction is back at its first pair, the four-way at its last.
		Play.Run("3000");
		// Each pair takes 30 s, so the three-way cycle lasts 90 s and the four-way cycle 120 s,
		// which puts 91 s in the four-way junction's fourth pair, posts 4 and 8.
		Assert.Equal("Green,Red,Red,Green,Red,Red", Junction("Junction3", 6));
		Assert.Equal("Red,Red,Red,Green,Red,Red,Red,Green", Junction("Junction4", 8));
	}

	[Fact]
	public void AThreeWayJunctionTurnsAllRedWhileTheCharacterMoves()
	{
		Play.Start("Level1");
		// The flag turns only its own junction all red, while the four-way junction keeps its
		// normal cycle.
		Play.Run("1", "set Junction3 TrafficSignal3 is_character_moving 1", "1");
		Assert.Equal("Red,Red,Red,Red,Red,Red", Junction("Junction3", 6));
		Assert.Equal("Green,Red,Red,Red,Green,Red,Red,Red", Junction("Junction4", 8));
		Play.Run("set Junction3 TrafficSignal3 is_character_moving 0", "1");
		Assert.Equal("Green,Red,Red,Green,Red,Red", Junction("Junction3", 6));
		// Still all red in a pair's last five seconds, at either junction.
		Play.Run("set Junction3 TrafficSignal3 is_character_moving 1", "set Junction4 TrafficSignal4 is_character_moving 1", "1300");
		// 1303 frames is about 26 s, inside the yellow phase, yet both junctions read all red.
		Assert.Equal("Red,Red,Red,Red,Red,Red", Junction("Junction3", 6));
		Assert.Equal("Red,Red,Red,Red,Red,Red,Red,Red", Junction("Junction4", 8));
	}
}
