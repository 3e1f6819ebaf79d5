// Stand-in for the RMCRealisticMotorcycleController asset: a plain motorcycle that the HUD buttons
// drive. Each physics step the throttle raises its speed, the brake lowers it and with neither it
// rolls to a stop; steerInput turns it while it moves, and it moves forward by its speed.
using System;
using UnityEngine;

public class RMCRealisticMotorcycleController : MonoBehaviour
{
	/// <summary>1 throttle, -1 brake, 0 off.</summary>
	public int accel;
	/// <summary>-1 full left to 1 full right.</summary>
	public float steerInput;
	/// <summary>Speed in whole km/h.</summary>
	public int SpeedInt;
	public int currentGear = 1;

	const float Acceleration = 5f;       // m/s per second on throttle
	const float Braking = 10f;           // m/s per second on the brake
	const float Rolling = 1.5f;          // m/s per second with neither
	const float TopSpeed = 50f;          // m/s
	const float TurnRate = 45f;          // degrees per second at full steer
	const int GearWidth = 30;            // km/h per gear
	const int TopGear = 6;

	float speed;

	void FixedUpdate()
	{
		float dt = Time.deltaTime;
		speed += accel == 1 ? Acceleration * dt : accel == -1 ? -Braking * dt : -Rolling * dt;
		speed = Mathf.Clamp(speed, 0f, TopSpeed);
		if (speed > 0f)
		{
			transform.rotation = Quaternion.AngleAxis(steerInput * TurnRate * dt, Vector3.up) * transform.rotation;
			transform.position = transform.position + transform.forward * (speed * dt);
		}
		SpeedInt = (int)(speed * 3.6f);
		currentGear = Math.Min(TopGear, 1 + SpeedInt / GearWidth);
	}
}
