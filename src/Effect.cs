using UnityEngine;

/// <summary>
/// Shared types and helpers of the effects: the LOD setting, a wave for swaying emitters, the
/// per-emitter emission state, and random shapes for emission points and velocities.
/// </summary>
public class Effect
{
	public enum EFFECT_LOD
	{
		LOW,
		MEDIUM,
		HIGH
	}

	/// <summary>
	/// A value that swings between min and max at speed units per second, turning at each end.
	/// </summary>
	public class EffectWave
	{
		public float	_waveValue;
		private float	_min;
		private float	_max;
		private float	_speed;

		public EffectWave(float min, float max, float speed)
		{
			_min = min;
			_max = max;
			_speed = speed;
			_waveValue = min;
		}

		public float	GetNextOscillation()
		{
			_waveValue += _speed * Time.deltaTime;

			// At either end the value is held there and the direction turns.
			if(_waveValue >= _max || _waveValue <= _min)
			{
				_waveValue = Mathf.Clamp(_waveValue, _min, _max);
				_speed = -_speed;
			}

			return _waveValue;
		}
	}

	/// <summary>
	/// One emitter of an effect with its emission rate per second, its velocity span and colour,
	/// and the fraction of a particle carried over from the last frame.
	/// </summary>
	public class Info
	{
		public ParticleEmitter	_emitter;
		public float			_minEmission;
		public float			_maxEmission;
		public Vector3			_minVelocity;
		public Vector3			_maxVelocity;
		public Color			_color = Color.white;
		public float			_carryOver;

		public Info(float minEmission, float maxEmission, ParticleEmitter emitter, Color color)
			: this(minEmission, maxEmission, emitter, Vector3.zero, Vector3.zero, color)
		{
		}

		public Info(float minEmission, float maxEmission, ParticleEmitter emitter, Vector3 minVelocity, Vector3 maxVelocity)
			: this(minEmission, maxEmission, emitter, minVelocity, maxVelocity, Color.white)
		{
		}

		public Info(float minEmission, float maxEmission, ParticleEmitter emitter, Vector3 minVelocity, Vector3 maxVelocity, Color color)
		{
			_minEmission = minEmission;
			_maxEmission = maxEmission;
			_emitter = emitter;
			_minVelocity = minVelocity;
			_maxVelocity = maxVelocity;
			_color = color;
		}

		/// <summary>
		/// This frame's share of a rate drawn between the emissions, plus what the last frame
		/// left over.
		/// </summary>
		public float	_numToEmitThisFrame
		{
			get { return Random.Range(_minEmission, _maxEmission) * Time.deltaTime + _carryOver; }
		}

		public Vector3	_velocity
		{
			get
			{
				return new Vector3(Random.Range(_minVelocity.x, _maxVelocity.x),
					Random.Range(_minVelocity.y, _maxVelocity.y),
					Random.Range(_minVelocity.z, _maxVelocity.z));
			}
		}

		public float	_size
		{
			get { return Random.Range(_emitter.minSize, _emitter.maxSize); }
		}

		public float	_energy
		{
			get { return Random.Range(_emitter.minEnergy, _emitter.maxEnergy); }
		}
	}

	/// <summary>
	/// A random point on the flat disc of the given radius around centre, in the XZ plane.
	/// </summary>
	public static Vector3	GetRandomPointInCircle(Vector3 centre, float radius)
	{
		float angle = Random.Range(0.0f, 2.0f * Mathf.PI);
		// The square root spreads the points evenly over the disc rather than bunching them at
		// its centre.
		float distance = radius * Mathf.Sqrt(Random.Range(0.0f, 1.0f));

		return centre + new Vector3(Mathf.Cos(angle) * distance, 0.0f, Mathf.Sin(angle) * distance);
	}

	/// <summary>
	/// A value up to range that leaves out its inner exclusionPercent (0 to 100).
	/// </summary>
	public static float	GetShapedValue(float range, float exclusionPercent)
	{
		return Random.Range(range * exclusionPercent / 100.0f, range);
	}
}
