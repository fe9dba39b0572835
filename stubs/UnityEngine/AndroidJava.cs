// Part of the stand-in for the Unity engine: AndroidJavaClass and AndroidJavaObject. There is no Android Java here, so calls throw as off a device.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			this.ClassName = className;
		}

		internal string ClassName { get; }

		public T Call<T>(string methodName, params object[] args)
		{
			throw new Exception("AndroidJavaObject is only supported on Android: " + this.ClassName + "." + methodName);
		}

		public void Call(string methodName, params object[] args)
		{
			throw new Exception("AndroidJavaObject is only supported on Android: " + this.ClassName + "." + methodName);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			throw new Exception("AndroidJavaClass is only supported on Android: " + this.ClassName + "." + methodName);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
