/*
 * Puts one interface in front of a moving agent: destination and stopping distance, speed, turning
 * and acceleration, size and walkable mask, plus Init, Stop and MaxSpeed calls.
 */
using System;
using UnityEngine;

public interface IMovementAgent {
	//This event is invoked when the destination changes
	event Action DestinationChanged;
	Vector3 Destination { get; set; }
	
	float StoppingDistance { get; set; }
	Vector3 Velocity { get; set; }

	Vector3 NextPosition { get; set; }
	Vector3 SteeringTarget { get; }

	float RemainingDistance { get; }

	float Speed { get; set; }
	float AngularSpeed { get; set; }

	float Acceleration { get; set; }
	
	bool UpdatePosition { get; set; }
	bool UpdateRotation { get; set; }
	
	float Radius { get; set; }
	float Height { get; set; }
	
	int WalkableMask { get; set; }

	bool Enabled { get; set; }
	/// <summary>
	/// IsPathComplete and RemainingDistance have no setter here, so only the implementer can change
	/// them.
	/// </summary>
	bool IsPathComplete { get; }
	
	bool StopRotation { get; set; }
	int Priority { get; set; }

	bool Init();
	void Stop();
	void MaxSpeed(float speed);
}
