/*
 * Event data that carries a new notebook list, set only in the constructor.
 */
using System;
using System.Collections.Generic;

namespace TalviNor
{
	public class NotebookListChangedEventArgs : EventArgs
	{
		public List<Notebook> NewNotebookList { get; private set; }

		public NotebookListChangedEventArgs(List<Notebook> newNotebookList)
		{
			NewNotebookList = newNotebookList;
		}
	}
}
