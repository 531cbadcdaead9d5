// Stand-in for the Unity engine's yield instructions and Coroutine handle (not the real engine).
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal object m_wait;
		internal double m_resumeTime;
		internal int m_frame;
		internal bool m_done;

		internal Coroutine() { }
	}
}
