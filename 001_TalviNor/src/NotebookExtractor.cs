/*
 * Reads the notebook list of the last logged-in Evernote user from the local SQLite database.
 * GetCurrentNotebooks takes the login name from the registry, looks for "<login>.exb" in a
 * Databases folder under up to three candidate roots, then opens that file and queries it.
 * Notebook rows are found in the items table, and their names, stack names and business flag come
 * from the attrs table. The attribute IDs for stack and business are looked up once by matching a
 * row's data text. A missing registry value or database file raises an exception instead of
 * yielding an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

namespace TalviNor
{
	/// <summary>
	/// This class gets all notebook names/guids/stacks and user friendly notebook/stack names from the evernote database
	/// </summary>
	public class NotebookExtractor
	{
		/// <summary>
		/// Both paths are opened under HKEY_CURRENT_USER; the Wow6432Node path is always tried
		/// before the plain one.
		/// </summary>
		private static string EvernoteWow6432Path = @"Software\Wow6432Node\Evernote\Evernote";
		private static string EvernoteX86Path = @"Software\Evernote\Evernote";
		private static string DatabasesDirectoryName = @"Databases";

		/// <summary>
		/// Order matters: the file name depends on the login name. Lookup failures throw before any
		/// database access.
		/// </summary>
		public async static Task<List<Notebook>> GetCurrentNotebooks()
		{
			List<Notebook> notebooks = new List<Notebook>();

			string lastLoginName = GetLastLoginName();
			string databasesFileName = GetDatabasesFileName(lastLoginName);

			notebooks = await ReadNotebooksFromDB(databasesFileName);

			return notebooks;
		}

		private async static Task<List<Notebook>> ReadNotebooksFromDB(string sqliteFileName)
		{
			List<Notebook> result = new List<Notebook>();

			// The connection string names only the file; the finally block closes the connection
			// whether reading succeeds or throws.
			SQLiteConnection sqlite = new SQLiteConnection("Data Source=" + sqliteFileName);
			try
			{
				await sqlite.OpenAsync();
				
				// Get notebook uids
				List<Int64> notebookUIDs = new List<Int64>();
				using (SQLiteCommand cmd = sqlite.CreateCommand())
				{
					// Rows with type 5 are taken as notebooks, and column 0 is read as the uid.
					cmd.CommandText = String.Format("select * from items where type=5");

					IDataReader dataReader = await cmd.ExecuteReaderAsync();

					while (dataReader.Read())
					{
						notebookUIDs.Add(dataReader.GetInt64(0));
					}
					dataReader.Close();
				}

				Utils.Logger.Trace("NotebookExtractor.ReadNotebooksFromDB: extracted notebook uids:");				
				notebookUIDs.ForEach(nu => 
				{
					Utils.Logger.Trace("NotebookExtractor.ReadNotebooksFromDB: notebook uid: {0}", nu);
				});

				// Get "stack" attribute ID
				string stackAttributeID = await GetStackAid(sqlite);
				Utils.Logger.Trace("NotebookExtractor.ReadNotebooksFromDB: stack aid: {0}", stackAttributeID);

				// Get "business id" attribute ID
				string businessAttributeID = await GetBusinessAid(sqlite);
				Utils.Logger.Trace("NotebookExtractor.ReadNotebooksFromDB: business aid: {0}", businessAttributeID);

				// Get notebook attributes				
				foreach (Int64 notebookUID in notebookUIDs)
				{
					using (SQLiteCommand cmd = sqlite.CreateCommand())
					{
						// The row with aid 0 gives the notebook name from column 4. A notebook
						// without such a row produces no Notebook, and several such rows produce
						// several Notebooks with the same ID.
						cmd.CommandText = "SELECT * FROM attrs where uid=@uid AND aid=0";
						cmd.Parameters.AddWithValue("@uid", notebookUID);

						// This reader stays open while the stack and business queries below run on
						// the same connection.
						IDataReader dataReader = cmd.ExecuteReader();

						while (dataReader.Read())
						{
							string rawNotebookName = dataReader.GetString(4);

							string rawStackName = await GetStackName(sqlite, notebookUID, stackAttributeID);

							bool isBusinessNotebook = await IsBusinessNotebook(sqlite, notebookUID, businessAttributeID);

							// Argument order: system name, friendly name, uid, stack system name,
							// stack friendly name, business flag.
							Notebook nb = new Notebook(
								CleanupSystemName(rawNotebookName), 
								MakeFriendlyName(rawNotebookName), 
								notebookUID, 
								CleanupSystemName(rawStackName), 
								MakeFriendlyName(rawStackName), 
								isBusinessNotebook);

							Utils.Logger.Trace("NotebookExtractor.ReadNotebooksFromDB: notebook: {0}; friendlyName: {1}; stack: {2}; bus: {3}", nb.ID, nb.FriendlyName, nb.FriendlyStackName, isBusinessNotebook);
							result.Add(nb);
						}
						dataReader.Close();
					}
				}
			}
			catch (SQLiteException ex)
			{
				Utils.Logger.Error(ex.ToString());
				throw ex;
			}
			finally
			{
				sqlite.Close();
			}

			return result;
		}

		/// <summary>
		/// Returns the uid of the first attrs row whose data matches as text, or empty when none
		/// matches. LIKE without wildcards compares the whole value, ignoring ASCII case.
		/// </summary>
		private async static Task<string> GetStackAid(SQLiteConnection sqlite)
		{
			string result = string.Empty;

			using (SQLiteCommand cmd = sqlite.CreateCommand())
			{
				cmd.CommandText = @"SELECT uid FROM attrs where data LIKE ""NOTEBOOK_STACK""";				
				IDataReader dataReader = await cmd.ExecuteReaderAsync();
				while (dataReader.Read())
				{
					result = dataReader.GetValue(0).ToString();
					break;
				}
				// The reader left after its first row keeps the database locked until it is closed.
				dataReader.Close();
			}

			return result;
		}

		/// <summary>
		/// Same lookup as GetStackAid, for the business attribute.
		/// </summary>
		private async static Task<string> GetBusinessAid(SQLiteConnection sqlite)
		{
			string result = string.Empty;

			using (SQLiteCommand cmd = sqlite.CreateCommand())
			{
				cmd.CommandText = @"SELECT uid FROM attrs where data LIKE ""LINKEDNOTEBOOK_BUSINESSID""";				
				IDataReader dataReader = await cmd.ExecuteReaderAsync();
				while (dataReader.Read())
				{
					result = dataReader.GetValue(0).ToString();
					break;
				}
				dataReader.Close();
			}

			return result;
		}

		/// <summary>
		/// Заменяет символы окончания строки(заголовка) на пустые символы
		/// </summary>
		private static string CleanupSystemName(string systemName)
		{
			// Removes every NUL character, e.g. "Work\0" becomes "Work".
			string result = systemName.Replace(Convert.ToChar(0x0).ToString(), string.Empty);
			return result;
		}

		/// <summary>
		/// Заменяет символы окончания строки(заголовка) на пустые символы
		/// Заменяет специальные символы
		/// </summary>
		private static string MakeFriendlyName(string systemName)
		{
			string result = systemName.Replace(Convert.ToChar(0x0).ToString(), string.Empty);
			// NULs are removed first, then the text goes through ReplaceSpecialCharacters2.
			result = Utils.InvalidCharactersHelper.ReplaceSpecialCharacters2(result);
			return result;
		}

		private async static Task<string> GetStackName(SQLiteConnection sqlite, Int64 notebookUID, string stackAttributeID)
		{
			string stackName = string.Empty;

			// With no stack attribute ID, no query is made and the stack name stays empty.
			// Convert.ToInt64 below requires the ID text to be numeric.
			if (!string.IsNullOrEmpty(stackAttributeID))
			{
				using (SQLiteCommand cmd = sqlite.CreateCommand())
				{
					cmd.CommandText = "SELECT * FROM attrs where uid=@uid AND aid=@aid";
					cmd.Parameters.AddWithValue("@uid", notebookUID);
					cmd.Parameters.AddWithValue("@aid", Convert.ToInt64(stackAttributeID));
					
					IDataReader dataReader = await cmd.ExecuteReaderAsync();
					while (dataReader.Read())
					{
						// Only the first matching row is used.
						stackName = dataReader.GetString(4);
						break;
					}
					dataReader.Close();
				}
			}

			return stackName;
		}

		private async static Task<bool> IsBusinessNotebook(SQLiteConnection sqlite, Int64 notebookUID, string businessAttributeID)
		{
			bool result = false;

			// Without a business attribute ID, every notebook counts as non-business.
			if (!string.IsNullOrEmpty(businessAttributeID))
			{
				using (SQLiteCommand cmd = sqlite.CreateCommand())
				{
					cmd.CommandText = "SELECT * FROM attrs where uid=@uid AND aid=@aid";
					cmd.Parameters.AddWithValue("@uid", notebookUID);
					cmd.Parameters.AddWithValue("@aid", Convert.ToInt64(businessAttributeID));
					
					IDataReader dataReader = await cmd.ExecuteReaderAsync();
					while (dataReader.Read())
					{
						// SELECT * always returns at least one column, so in practice any matching
						// row makes the notebook a business notebook.
						if (dataReader.FieldCount > 0)
						{
							result = true;
						}
						else
						{
							result = false;
						}
						
						break;
					}
					dataReader.Close();
				}
			}

			return result;
		}

		/// <summary>
		/// Reads the last evernote login name from the registry.
		/// The databases file name is this login name with the ".exb" extension.
		/// </summary>
		public static string GetLastLoginName()
		{
			// The login name is looked up in both registry paths; if neither has a LastLogin
			// value, CantGetLastLoginNameException is thrown.
			string result = string.Empty;

			if (!TryGetLastLoginName(EvernoteWow6432Path, out result))
			{
				if (!TryGetLastLoginName(EvernoteX86Path, out result))
				{
					string message = String.Format("NotebookExtractor.GetLastLoginName: can't get last login name.");
					Utils.Logger.Error(message);
					throw new CantGetLastLoginNameException();
				}
			}

			Utils.Logger.Trace("NotebookExtractor.GetLastLoginName: last login name: {0}", result);
			return result;
		}

		/// <summary>
		/// Databases path is taken from registry or there is path "%USERPROFILE%\Evernote"
		/// or there is path "%Local app data%\Evernote\Evernote"
		/// </summary>
		public static string GetDatabasesFileName(string lastLoginName)
		{
			Utils.Logger.Trace("NotebookExtractor.GetDatabasesFileName: begin");

			string result = string.Empty;

			for (int i = 0; i < 3; i++)
			{				
				String rootDatabaseDirectory = string.Empty;;

				if (i == 0)
				{					
					// If neither key has EvernotePath, the root stays empty and this attempt is
					// skipped by the check below.
					if (!TryGetDbPath(EvernoteWow6432Path, out rootDatabaseDirectory))
					{
						if (!TryGetDbPath(EvernoteX86Path, out rootDatabaseDirectory))
						{
						}
					}

					Utils.Logger.Trace("NotebookExtractor.GetDatabasesFileName: attempt: {0}; try root db directory: {1}", i, rootDatabaseDirectory);
				}
				else if (i == 1)
				{
					rootDatabaseDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"Evernote");
					Utils.Logger.Trace("NotebookExtractor.GetDatabasesFileName: attempt: {0}; try root db directory: {1}", i, rootDatabaseDirectory);
				}
				else if (i == 2)
				{
					rootDatabaseDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Evernote", @"Evernote");
					Utils.Logger.Trace("NotebookExtractor.GetDatabasesFileName: attempt: {0}; try root db directory: {1}", i, rootDatabaseDirectory);
				}

				if (!string.IsNullOrEmpty(rootDatabaseDirectory) && Directory.Exists(rootDatabaseDirectory))
				{
					string databasesDirectory = Path.Combine(rootDatabaseDirectory, DatabasesDirectoryName);
					Utils.Logger.Trace("NotebookExtractor.GetDatabasesFileName: try db directory: {0}", databasesDirectory);

					if (Directory.Exists(databasesDirectory))
					{
						result = Path.Combine(databasesDirectory, lastLoginName) + @".exb";
						Utils.Logger.Trace("NotebookExtractor.GetDatabasesFileName: try db file name: {0}", result);

						if (File.Exists(result))
						{
							Utils.Logger.Trace("NotebookExtractor.GetDatabasesFileName: found db file name: {0}", result);
							// Stops at the first root whose file exists; later roots are not
							// checked.
							break;
						}
						else
						{
							Utils.Logger.Trace("NotebookExtractor.GetDatabasesFileName: db file doesn't exist");
						}
					}
					else
					{
						Utils.Logger.Trace("NotebookExtractor.GetDatabasesFileName: db directory doesn't exist");
					}
				}
				else
				{
					Utils.Logger.Trace("NotebookExtractor.GetDatabasesFileName: rootDatabaseDirectory is null or doesn't exist");
				}
			}
			

			// result is set as soon as a Databases directory exists, even if the file is missing
			// there, so the file itself is checked too.
			if (string.IsNullOrEmpty(result) || !File.Exists(result))
			{
				string message = String.Format("NotebookExtractor.GetDatabasesFileName: database file doesn't exist.");
				Utils.Logger.Error(message);
				throw new InvalidOperationException(message);
			}

			Utils.Logger.Trace("NotebookExtractor.GetDatabasesFileName: end");
			return result;
		}

		/// <summary>
		/// Reads the EvernotePath value under HKCU. Any exception, including a non-string value
		/// failing the cast, is logged and reported as false with an empty path.
		/// </summary>
		private static bool TryGetDbPath(string path, out string dbpath)
		{
			bool result = false;
			dbpath = string.Empty;

			try
			{
				using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(path))
				{
					if (registryKey != null)
					{
						var value = registryKey.GetValue("EvernotePath");
						if (value != null)
						{
							dbpath = (String)value;
							result = true;
						}
					}
				}
			}
			catch (Exception e)
			{
				Utils.Logger.Error("NotebookExtractor.TryGetDbPath error: {0}", e.ToString());
			}

			return result;
		}

		/// <summary>
		/// Same pattern as TryGetDbPath, for the LastLogin value.
		/// </summary>
		private static bool TryGetLastLoginName(string path, out string lastLogin)
		{
			bool result = false;
			lastLogin = string.Empty;

			try
			{
				using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(path))
				{
					if (registryKey != null)
					{
						var value = registryKey.GetValue("LastLogin");
						if (value != null)
						{
							lastLogin = (String)value;
							result = true;
						}
					}
				}
			}
			catch (Exception e)
			{
				Utils.Logger.Error("NotebookExtractor.TryGetLastLoginName error: {0}", e.ToString());
			}

			return result;
		}
	}

	/// <summary>
	/// Thrown by GetLastLoginName when neither registry path has LastLogin.
	/// </summary>
	internal class CantGetLastLoginNameException : Exception
	{
		public CantGetLastLoginNameException() : base("CantGetLastLoginNameException: can't get last login name.")
		{
		}
	}
}
