// Stand-in for the Unity engine's Social API and its default local platform, which keeps what is reported in memory (not the real engine).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
	}

	public class LocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}
	}

	public class Local : ISocialPlatform
	{
		LocalUser m_user = new LocalUser();

		public Dictionary<string, double> achievements = new Dictionary<string, double>();
		public Dictionary<string, long> scores = new Dictionary<string, long>();

		public ILocalUser localUser { get { return m_user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = m_user.authenticated;
			if (ok)
			{
				achievements[achievementID] = progress;
			}
			callback(ok);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = m_user.authenticated;
			if (ok)
			{
				scores[board] = score;
			}
			callback(ok);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform s_active;

		public static ISocialPlatform Active
		{
			get
			{
				if (s_active == null)
				{
					s_active = new Local();
				}
				return s_active;
			}
			set { s_active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}
	}
}
