/*
 * Pairs one event's parameters with the tasks to run in response, plus an auto-run flag that
 * starts false. The constructor keeps the caller's objects rather than copying them, so later
 * changes to the task list show through ResponseTasks.
 */
using System.Collections.Generic;

namespace Nemesis
{
	public class EventResponsesParameters
	{
		private int selectedResponseIndex;

		private BaseEventParameters eventParameters;

		private List<BaseTaskParameters> responseTasks;

		private bool isAutoRun;

		internal int GetSelectedResponseIndex()
		{
			return selectedResponseIndex;
		}

		internal void SetSelectedResponseIndex(int value)
		{
			selectedResponseIndex = value;
		}

		public BaseEventParameters Event
		{
			get
			{
				return eventParameters;
			}
			set
			{
				eventParameters = value;
			}
		}

		public List<BaseTaskParameters> ResponseTasks
		{
			get
			{
				return responseTasks;
			}
			set
			{
				responseTasks = value;
			}
		}

		public bool IsAutoRun
		{
			get
			{
				return isAutoRun;
			}
			set
			{
				isAutoRun = value;
			}
		}

		public EventResponsesParameters(BaseEventParameters eventName, List<BaseTaskParameters> tasks)
		{
			// Starts below any valid list index, so no response counts as selected until the
			// internal setter is called.
			selectedResponseIndex = -1;
			eventParameters = eventName;
			responseTasks = tasks;
		}
	}
}
