/*
 * Event arguments carrying a user-facing error message to handlers.
 */
using System;

namespace Container
{
	public class ErrorEventArgs2 : EventArgs
	{
		public string FriendlyMessage
		{
			get;
			set;
		}
	}
}
