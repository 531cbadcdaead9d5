// Stand-in for ValviLix's task scheduler: a component that runs each task once its delay in seconds of game time has passed.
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
			m_tasks.Add(new KeyValuePair<ITask, float>(task, Time.time + delaySeconds));
		}

		private void Update()
		{
			List<ITask> due = new List<ITask>();
			for (int i = m_tasks.Count - 1; i >= 0; --i)
			{
				if (Time.time >= m_tasks[i].Value)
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
