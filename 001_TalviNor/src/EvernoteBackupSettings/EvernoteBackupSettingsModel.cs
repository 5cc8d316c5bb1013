/*
 * Supplies the Evernote backup settings screen with notebooks and saved backup choices, reading
 * and writing them through the TalviNorConfigProvider singleton. Notebook data is re-read through
 * NotebookExtractor on each request, and selections are stored only as lists of notebook IDs. When
 * a setting has not been saved yet, its getter writes a default back: all notebooks selected, ENEX
 * format, incremental type. GetSelectedNotebooks also keeps a snapshot of the current notebook
 * IDs, so a notebook that appears later is added to the returned selection on the first read after
 * it appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalviNor.EvernoteBackupSettings
{
	/// <summary>
	/// Класс поставшик данных о записных книжках, об изменении списка 
	/// сообщает событие AllNotebooksChanged
	/// </summary>
	public class EvernoteBackupSettingsModel
	{
		/// <summary>
		/// Raised by SetAllNotebooks; the presenter handles it by reloading the whole view from
		/// this model.
		/// </summary>
		public event Action AllNotebooksChanged;

		public async Task<List<Notebook>> GetAllNotebooks()
		{
			return await NotebookExtractor.GetCurrentNotebooks();
		}

		public void SetAllNotebooks(List<Notebook> allNotebooks)
		{
			// The null check avoids invoking an event with no subscribers.
			if (AllNotebooksChanged != null)
			{
				AllNotebooksChanged();
			}
		}

		/// <summary>
		/// Replaces the whole saved selection with the IDs of the given notebooks, in list order.
		/// </summary>
		public void SetSelectedNotebooks(List<Notebook> selectedNotebooks)
		{
			TalviNorConfigProvider config = TalviNorConfigProvider.Instance;

			List<Int64> uidsToBackup = new List<long>();
			selectedNotebooks.ForEach(n => 
			{
				uidsToBackup.Add(n.ID);
			});

			config.NotebooksToBackup = uidsToBackup;
		}

		/// <summary>
		/// Two paths: with a saved selection, the result is the saved IDs still present in the
		/// database plus any newly appeared notebooks; without one, every current notebook is
		/// selected and that choice is saved.
		/// </summary>
		public async Task<List<Notebook>> GetSelectedNotebooks()
		{
			List<Notebook> notebooksToBackup = new List<Notebook>();
			TalviNorConfigProvider config = TalviNorConfigProvider.Instance;
			
			if (config.NotebooksToBackup_IsSet())
			{
				List<Int64> uids = config.NotebooksToBackup;

				Utils.Logger.Trace("EvernoteBackupSettingsModel.GetSelectedNotebooks: uids to backup from config:");
				uids.ForEach(uid => 
				{
					Utils.Logger.Trace("EvernoteBackupSettingsModel.GetSelectedNotebooks: uid: {0}", uid);
				});

				List<Notebook> currentNotebooks = await NotebookExtractor.GetCurrentNotebooks();
				
				foreach (Notebook notebook in currentNotebooks)
				{
					// Saved IDs with no matching notebook in the database are left out of the
					// result.
					if (uids.Contains(notebook.ID))
					{
						notebooksToBackup.Add(notebook);
					}
				}

				// Добавляем новые записные книжки одни раз. Сравниваем текущие ЗК с сохраненными в настройках.
				List<Notebook> newNotebooks = GetNewNotebooks(config, currentNotebooks);
				notebooksToBackup.AddRange(newNotebooks);
				
				Utils.Logger.Trace("EvernoteBackupSettingsModel.GetSelectedNotebooks: notebooks to backup:");
				notebooksToBackup.ForEach(n => 
				{
					Utils.Logger.Trace("EvernoteBackupSettingsModel.GetSelectedNotebooks: uid: {0} name: {1}({2}) stack: {3}({4})", n.ID, n.FriendlyName, n.SystemName, n.FriendlyStackName, n.SystemStackName);
				});
			}
			else
			{
				Utils.Logger.Trace("EvernoteBackupSettingsModel.GetSelectedNotebooks: notebooks to backup not set. Set all notebooks to backup.");
				
				List<Notebook> currentNotebooks = await NotebookExtractor.GetCurrentNotebooks();
				// This path does not call GetNewNotebooks, so no snapshot is written yet; on the
				// next call nothing is reported as new and only the snapshot is created.
				SetSelectedNotebooks(currentNotebooks);

				notebooksToBackup = currentNotebooks;
			}
			
			return notebooksToBackup;
		}

		/// <summary>
		/// Возвращает новые ЗК и заменяет список текущих ЗК
		/// </summary>		
		private List<Notebook> GetNewNotebooks(TalviNorConfigProvider config, List<Notebook> realCurrentNotebooks)
		{
			Utils.Logger.Trace("EvernoteBackupSettingsModel.GetNewNotebooks: begin");
			List<Notebook> result = new List<Notebook>();

			// With no saved snapshot, no notebook counts as new.
			if (config.CurrentNotebooks_IsSet())
			{
				List<Int64> savedCurrentNotebooks = config.CurrentNotebooks;

				foreach (Notebook ntb in realCurrentNotebooks)
				{
					if (!savedCurrentNotebooks.Contains(ntb.ID))
					{
						Utils.Logger.Trace("EvernoteBackupSettingsModel.GetNewNotebooks: new notebook: ID:{0} Name: {1}", ntb.ID, ntb.FriendlyName);
						result.Add(ntb);
					}
				}
			}

			List<Int64> ids = new List<long>();
			realCurrentNotebooks.ForEach(ntb =>
			{
				ids.Add(ntb.ID);
			});
			// The snapshot is overwritten only after the comparison above, so each notebook is
			// reported as new only on the first call after it appears.
			config.CurrentNotebooks = ids;

			Utils.Logger.Trace("EvernoteBackupSettingsModel.GetNewNotebooks: end; new notebooks: {0}", result.Count);
			return result;
		}

		public void SetBackupFormats(List<BackupFormat> backupFormats)
		{
			TalviNorConfigProvider.Instance.BackupFormats = backupFormats;
		}

		public List<BackupFormat> GetBackupFormats()
		{
			// The default is saved on the first call, so later calls take this branch.
			if (TalviNorConfigProvider.Instance.BackupFormats_IsSet())
			{
				return TalviNorConfigProvider.Instance.BackupFormats;
			}
			else
			{
				// По умолчанию Enex
				List<BackupFormat> result = new List<BackupFormat> { BackupFormat.ENEX };
				SetBackupFormats(result);
				return result;
			}
		}

		public BackupType GetBackupType()
		{
			// As with formats, the Incremental default is persisted so the config holds it from
			// then on.
			if (TalviNorConfigProvider.Instance.BackupType_IsSet())
			{
				return TalviNorConfigProvider.Instance.BackupType;
			}
			else
			{
				// По умолчанию инкрементная
				BackupType result = BackupType.Incremental;
				SetBackupType(result);
				return result;
			}
		}

		public void SetBackupType(BackupType backupType)
		{
			TalviNorConfigProvider.Instance.BackupType = backupType;
		}
	}
}
