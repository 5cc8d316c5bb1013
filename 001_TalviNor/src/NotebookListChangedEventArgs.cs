using System;
using System.Collections.Generic;

namespace TalviNor
{
	public class NotebookListChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Set only through the constructor.
		/// </summary>
		private List<Notebook> NewNotebookList { get; set; }

		public NotebookListChangedEventArgs(List<Notebook> ntbks)
		{
			NewNotebookList = ntbks;
		}
	}
}
