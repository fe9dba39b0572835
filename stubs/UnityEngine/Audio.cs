// Part of the stand-in for the Unity engine: AudioClip and AudioSource, which keep what they are told and play nothing.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; 0 for a blank clip.</summary>
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		private bool playing;

		private float playStart;

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public float pitch { get; set; } = 1f;

		public bool loop { get; set; }

		public bool mute { get; set; }

		public bool playOnAwake { get; set; } = true;

		/// <summary>The last clip given to PlayOneShot.</summary>
		internal AudioClip lastOneShot;

		/// <summary>Playing from Play until Stop, or until a clip of known length has run out.</summary>
		public bool isPlaying
		{
			get
			{
				if (!this.playing || this.clip == null)
				{
					return false;
				}
				return this.loop || this.clip.length <= 0f || Time.time - this.playStart < this.clip.length;
			}
		}

		public void Play()
		{
			this.playing = true;
			this.playStart = Time.time;
		}

		public void Stop()
		{
			this.playing = false;
		}

		public void Pause()
		{
			this.playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			this.lastOneShot = clip;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			this.lastOneShot = clip;
		}
	}
}
