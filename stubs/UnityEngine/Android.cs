// Stand-in for the Unity engine's Android Java bridge: a plain device that answers the few calls the scripts make (not the real engine).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected string m_className;

		public AndroidJavaObject(string className) { m_className = className; }

		// The calls the scripts make: UnityPlayer.currentActivity, Activity.getContentResolver(), Settings.Secure.getString(resolver, "android_id").
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return (FieldType)Answer(fieldName, new object[0]);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return (ReturnType)Answer(methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return (ReturnType)Answer(methodName, args);
		}

		object Answer(string member, object[] args)
		{
			switch (m_className + "." + member)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity":
					return new AndroidJavaObject("android.app.Activity");
				case "android.app.Activity.getContentResolver":
					return new AndroidJavaObject("android.content.ContentResolver");
				case "android.provider.Settings$Secure.getString":
					if ("android_id".Equals(args[1]))
					{
						return DeviceId();
					}
					break;
			}
			throw new Exception("java.lang.NoSuchFieldError: no " + member + " in " + m_className);
		}

		// A stable 16-hex-digit id for this machine, shaped like ANDROID_ID.
		static string DeviceId()
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
			return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
