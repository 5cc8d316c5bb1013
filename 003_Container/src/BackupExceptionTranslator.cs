/*
 * Turns an exception into a user-facing message. A custom detector is asked first and a built-in
 * system detector second. If neither recognises the exception, the InnerException chain is
 * searched one level at a time. TryTranslate is the public entry and TryGetKnownMessage does the
 * recursive search.
 */
using Utils;
using System;

namespace Container
{
	public class BackupExceptionTranslator
	{
		BackupExceptionDetector systemExceptionDetector = new SystemBackupExceptionDetector();

		/// <summary>
		/// When null, only the system detector is consulted at each level.
		/// </summary>
		BackupExceptionDetector customExceptionDetector = null;

		public BackupExceptionTranslator(BackupExceptionDetector customBackupExceptionDetector)
		{
			customExceptionDetector = customBackupExceptionDetector;
		}

		public bool TryTranslate(Exception ex, out string message)
		{
			Logger.Trace("BackupExceptionTranslator.TryTranslate: begin");

			message = string.Empty;

			bool result = TryGetKnownMessage(ex, out message);

			Logger.Trace("BackupExceptionTranslator.TryTranslate: end");

			return result;
		}

		/// <summary>
		/// Returns false with an empty message when no exception in the chain is recognised,
		/// including when the innermost exception is reached without a match.
		/// </summary>
		bool TryGetKnownMessage(Exception ex, out string knownMessage)
		{
			bool result = false;

			knownMessage = string.Empty;

			// The custom detector wins whenever both would match. The recursion below runs only
			// after both detectors decline at this level.
			if (customExceptionDetector != null && customExceptionDetector.IsMyException(ex))
			{
				knownMessage = customExceptionDetector.GetFriendlyMessage(ex);
				result = true;
				Logger.Trace("BackupExceptionTranslator.TryGetKnownMessage found known CUSTOM exception; known message: {0}", knownMessage);
			}
			else if (systemExceptionDetector.IsMyException(ex))
			{
				knownMessage = systemExceptionDetector.GetFriendlyMessage(ex);
				result = true;
				Logger.Trace("BackupExceptionTranslator.TryGetKnownMessage found known SYSTEM exception; known message: {0}", knownMessage);
			}

			if (!result)
			{
				if (ex.InnerException != null)
				{
					result = TryGetKnownMessage(ex.InnerException, out knownMessage);
				}
			}

			return result;
		}
	}
}
