// Part of the stand-in for the Unity engine: ParticleSystem and its modules, which keep their settings and emit nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool playing;

		private bool looping = true;

		private MinMaxCurve rate = new MinMaxCurve(10f);

		private bool emissionEnabled = true;

		private Color startColor = Color.white;

		private MinMaxCurve startLifetime = new MinMaxCurve(5f);

		/// <summary>Playback position in seconds; kept as set.</summary>
		public float time { get; set; }

		public bool isPlaying
		{
			get { return this.playing; }
		}

		public bool isStopped
		{
			get { return !this.playing; }
		}

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		/// <summary>
		/// Only this system starts here. Unity's Play() defaults to withChildren true and also
		/// starts the child systems.
		/// </summary>
		public void Play()
		{
			this.playing = true;
		}

		public void Play(bool withChildren)
		{
			this.Play();
			if (withChildren)
			{
				foreach (ParticleSystem child in this.GetComponentsInChildren<ParticleSystem>())
				{
					child.playing = true;
				}
			}
		}

		/// <summary>
		/// Only this system stops here. Unity's Stop() defaults to withChildren true and also stops
		/// the child systems.
		/// </summary>
		public void Stop()
		{
			this.playing = false;
		}

		public void Stop(bool withChildren)
		{
			this.Stop();
			if (withChildren)
			{
				foreach (ParticleSystem child in this.GetComponentsInChildren<ParticleSystem>())
				{
					child.playing = false;
				}
			}
		}

		/// <summary>
		/// Pausing here leaves isStopped true. In Unity a paused system is neither playing nor
		/// stopped.
		/// </summary>
		public void Pause()
		{
			this.playing = false;
		}

		/// <summary>
		/// This does nothing here, because no particles exist. Unity removes the live particles.
		/// </summary>
		public void Clear()
		{
		}

		public struct MainModule
		{
			private readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool loop
			{
				get { return this.system.looping; }
				set { this.system.looping = value; }
			}

			public MinMaxCurve startLifetime
			{
				get { return this.system.startLifetime; }
				set { this.system.startLifetime = value; }
			}

			public MinMaxGradient startColor
			{
				get { return new MinMaxGradient(this.system.startColor); }
				set { this.system.startColor = value.color; }
			}
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled
			{
				get { return this.system.emissionEnabled; }
				set { this.system.emissionEnabled = value; }
			}

			public MinMaxCurve rateOverTime
			{
				get { return this.system.rate; }
				set { this.system.rate = value; }
			}
		}

		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant)
			{
				this.constant = constant;
			}

			public float constant { get; set; }

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve(constant);
			}
		}

		public struct MinMaxGradient
		{
			public MinMaxGradient(Color color)
			{
				this.color = color;
			}

			public Color color { get; set; }

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient(color);
			}
		}
	}
}
