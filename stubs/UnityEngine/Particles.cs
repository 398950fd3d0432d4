// Stand-in for Unity's particles (engine stand-in): ParticleSystem (Shuriken) and the legacy ParticleEmitter.
// They keep the settings the game turns up and down; no particle is made or drawn.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private float _emissionRate = 10f;
		private bool _enableEmission = true;
		private float _startLifetime = 5f;
		private float _startSpeed = 5f;
		private bool _playing = true;

		public float emissionRate { get { return _emissionRate; } set { _emissionRate = value; } }
		public bool enableEmission { get { return _enableEmission; } set { _enableEmission = value; } }
		public float startLifetime { get { return _startLifetime; } set { _startLifetime = value; } }
		public float startSpeed { get { return _startSpeed; } set { _startSpeed = value; } }
		public bool isPlaying { get { return _playing; } }

		/// <summary>
		/// Makes no particles; Unity emits count particles at once.
		/// </summary>
		public void Emit(int count)
		{
		}

		public void Play()
		{
			_playing = true;
		}

		public void Stop()
		{
			_playing = false;
		}
	}

	public class ParticleEmitter : Component
	{
		private bool _emit = true;
		private float _minEmission = 50f;
		private float _maxEmission = 50f;
		private float _maxEnergy = 3f;
		private Vector3 _worldVelocity = Vector3.zero;
		private Vector3 _localVelocity = Vector3.zero;
		private Vector3 _rndVelocity = Vector3.zero;

		public bool emit { get { return _emit; } set { _emit = value; } }
		public float minEmission { get { return _minEmission; } set { _minEmission = value; } }
		public float maxEmission { get { return _maxEmission; } set { _maxEmission = value; } }
		public float maxEnergy { get { return _maxEnergy; } set { _maxEnergy = value; } }
		public Vector3 worldVelocity { get { return _worldVelocity; } set { _worldVelocity = value; } }
		public Vector3 localVelocity { get { return _localVelocity; } set { _localVelocity = value; } }
		public Vector3 rndVelocity { get { return _rndVelocity; } set { _rndVelocity = value; } }
	}
}
