/*
 * Holds a task with a completion number, title, body, start and end times, a status that starts as
 * NotStarted and a priority that starts as Low. Collaborators are kept in an array that is copied
 * into a new array whenever one is added or removed. The remove-by-contact method finds the index
 * and passes it to the remove-by-index method.
 */
using System;

namespace QuaviLor.Email.Core
{
	/// <summary>
	/// Summary description for Tasks.
	/// </summary>
	public enum TaskStatus
	{
		Started,
		NotStarted,
		Finished,
		Waiting,
		TimeElapsed,
	}

	public enum TaskPriority
	{
		High,
		Low,
		Normal
	}

	public class Task
	{
		/// <summary>
		/// Any int is accepted; no range is enforced.
		/// </summary>
		private int nComplete = 0;
		private string strTaskTitle = "";
		private string strTaskBody = "";
		private DateTime dtStartTime = new DateTime();
		private DateTime dtEndTime = new DateTime();
		private TaskStatus tsStatus = TaskStatus.NotStarted;
		private TaskPriority tpPriority = TaskPriority.Low;
		/// <summary>
		/// Null until the first AddCollaborator.
		/// </summary>
		private Contact[] conCollaborators;

		public int Complete
		{
			get
			{
				return nComplete;
			}

			set
			{
				nComplete = value;
			}
		}

		public string Title
		{
			get
			{
				return strTaskTitle;
			}

			set
			{
				strTaskTitle = value;
			}
		}

		public string Body
		{
			get
			{
				return strTaskBody;
			}

			set
			{
				strTaskBody = value;
			}
		}

		public DateTime StartTime
		{
			get
			{
				return dtStartTime;
			}

			set
			{
				dtStartTime = value;
			}
		}

		public DateTime EndTime
		{
			get
			{
				return dtEndTime;
			}

			set
			{
				dtEndTime = value;
			}
		}

		public TaskStatus Status
		{
			get
			{
				return tsStatus;
			}

			set
			{
				tsStatus = value;
			}
		}

		public TaskPriority Priority
		{
			get
			{
				return tpPriority;
			}

			set
			{
				tpPriority = value;
			}
		}

		public Contact[] Collaborators
		{
			get
			{
				return conCollaborators;
			}
		}

		public Task()
		{
		}

		/// <summary>
		/// A null array is skipped by the copy loop, so the result has one element; duplicates are
		/// allowed.
		/// </summary>
		public void AddCollaborator(Contact Collaborator)
		{
			System.Collections.ArrayList AL = new System.Collections.ArrayList();

			try
			{
				for(int i=0; i<conCollaborators.Length; i++)
				{
					AL.Add(conCollaborators[i]);
				}
			}
			catch(NullReferenceException ne)
			{}

			AL.Add(Collaborator);

			conCollaborators = new Contact[AL.Count];

			for(int i=0; i<AL.Count; i++)
				conCollaborators[i] = (Contact)AL[i];

		}

		/// <summary>
		/// Matches by object reference and removes only the first match; no match leaves the array
		/// unchanged.
		/// </summary>
		public void RemoveCollaborator(Contact Collaborator)
		{
			try
			{
				for(int i=0; i<conCollaborators.Length; i++)
				{
					if(conCollaborators[i] == Collaborator)
					{
						RemoveCollaborator(i);
						break;
					}

				}

			}

			catch(NullReferenceException ne)
			{
			}
		}

		/// <summary>
		/// An out-of-range Index keeps every collaborator in a new array. A null array becomes an
		/// empty array, because the catch falls through to the rebuild.
		/// </summary>
		public void RemoveCollaborator(int Index)
		{
			System.Collections.ArrayList AL = new System.Collections.ArrayList();

			try
			{
				for(int i=0; i<conCollaborators.Length; i++)
					if(i != Index)
						AL.Add(conCollaborators[i]);
			}

			catch(NullReferenceException ne)
			{ }

			conCollaborators = new Contact[AL.Count];

			for(int i=0; i<AL.Count; i++)
				conCollaborators[i] = (Contact)AL[i];
		}
	}
}
