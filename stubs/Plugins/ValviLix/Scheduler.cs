// Stand-in for ValviLix's task scheduler: a component that runs each task once its delay in real seconds has passed (not stopped by a paused game).
using System.Collections.Generic;
using UnityEngine;

namespace ValviLix.External.Analytics
{
	public interface ITask
	{
		void Run();
	}

	public class Scheduler : MonoBehaviour
	{
		private List<KeyValuePair<ITask, float>> m_tasks = new List<KeyValuePair<ITask, float>>();

		public void Schedule(ITask task, int delaySeconds)
		{
			Debug.Log("Scheduler: " + task.GetType().Name + " in " + delaySeconds + " s");
			m_tasks.Add(new KeyValuePair<ITask, float>(task, Time.realtimeSinceStartup + delaySeconds));
		}

		private void Update()
		{
			List<ITask> due = new List<ITask>();
			for (int i = m_tasks.Count - 1; i >= 0; --i)
			{
				if (Time.realtimeSinceStartup >= m_tasks[i].Value)
				{
					due.Insert(0, m_tasks[i].Key);
					m_tasks.RemoveAt(i);
				}
			}
			foreach (ITask task in due)
			{
				task.Run();
			}
		}
	}
}
