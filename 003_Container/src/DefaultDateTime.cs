/*
 * Holds a shared fallback DateTime, parsed once with the current culture.
 */
using System;

namespace Container
{
	public class DefaultDateTime
	{
		public static DateTime Value = DateTime.Parse("01/01/2000");
	}
}
