// Part of the stand-in for the Unity engine: Animator and Animation, which keep the state they are given and animate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		private readonly HashSet<string> triggers = new HashSet<string>();

		private string stateName = string.Empty;

		private float stateStart;

		public float speed { get; set; } = 1f;

		/// <summary>No root motion: the animation moves nothing.</summary>
		public Vector3 deltaPosition
		{
			get { return Vector3.zero; }
		}

		/// <summary>
		/// Kept until ResetTrigger. Unlike Unity, no transition ever consumes the trigger.
		/// </summary>
		public void SetTrigger(string name)
		{
			this.triggers.Add(name);
		}

		public void ResetTrigger(string name)
		{
			this.triggers.Remove(name);
		}

		public void SetBool(string name, bool value)
		{
			this.parameters[name] = value;
		}

		public bool GetBool(string name)
		{
			return this.parameters.TryGetValue(name, out object value) && value is bool b && b;
		}

		public void SetInteger(string name, int value)
		{
			this.parameters[name] = value;
		}

		public int GetInteger(string name)
		{
			return this.parameters.TryGetValue(name, out object value) && value is int i ? i : 0;
		}

		public void SetFloat(string name, float value)
		{
			this.parameters[name] = value;
		}

		public float GetFloat(string name)
		{
			return this.parameters.TryGetValue(name, out object value) && value is float f ? f : 0f;
		}

		public void Play(string stateName)
		{
			this.Play(stateName, -1, 0f);
		}

		public void Play(string stateName, int layer)
		{
			this.Play(stateName, layer, 0f);
		}

		/// <summary>
		/// Layer and normalizedTime are ignored. Unlike Unity, the state always starts from time
		/// zero.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			this.stateName = stateName;
			this.stateStart = Time.time;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(this.stateName, Time.time - this.stateStart);
		}
	}

	public struct AnimatorStateInfo
	{
		private readonly string name;

		private readonly float time;

		internal AnimatorStateInfo(string name, float time)
		{
			this.name = name;
			this.time = time;
		}

		public bool IsName(string name)
		{
			return this.name == name;
		}

		/// <summary>A state of length 1 second: the time in it.</summary>
		public float normalizedTime
		{
			get { return this.time; }
		}

		public float length
		{
			get { return 1f; }
		}
	}

	public class Animation : Behaviour
	{
		private string playing;

		public AnimationClip clip { get; set; }

		public bool isPlaying
		{
			get { return this.playing != null; }
		}

		/// <summary>
		/// Unlike Unity, which returns false when there is no clip, this returns true, and
		/// isPlaying stays true until Stop.
		/// </summary>
		public bool Play()
		{
			this.playing = this.clip != null ? this.clip.name : string.Empty;
			return true;
		}

		public bool Play(string animation)
		{
			this.playing = animation;
			return true;
		}

		public bool IsPlaying(string name)
		{
			return this.playing == name;
		}

		public void Stop()
		{
			this.playing = null;
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}
}
