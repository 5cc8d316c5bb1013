/*
 * Connects the settings view to the model. Change events from the view copy the view's current
 * values into the model, while construction and the model's AllNotebooksChanged event both trigger
 * a full reload of the view. RefreshView fills the notebook list first and then applies the
 * selection, formats and type, so the selection is set on an already populated list. Errors while
 * reading notebooks are logged and replaced by empty lists, so formats and type are still shown.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

namespace TalviNor.EvernoteBackupSettings
{
	public class EvernoteBackupSettingsPresenter
	{
		private EvernoteBackupSettingsModel model = null;
		private IEvernoteBackupSettingsView view = null;

		public EvernoteBackupSettingsPresenter(EvernoteBackupSettingsModel model, IEvernoteBackupSettingsView view)
		{
			this.model = model;
			this.view = view;

			// Handlers are attached before the first refresh so that no change is missed.
			this.model.AllNotebooksChanged += new System.Action(model_AllNotebooksChanged);

			this.view.SelectedNotebooksChanged += new System.Action(view_SelectedNotebooksChanged);
			this.view.BackupFormatsChanged += new System.Action(view_BackupFormatsChanged);
			this.view.BackupTypeChanged += new System.Action(view_BackupTypeChanged);

			// Not awaited: the constructor returns once the first await inside RefreshView is
			// reached, and the rest of the refresh continues later.
			RefreshView();
		}

		private void view_BackupFormatsChanged()
		{
			List<BackupFormat> backupFormats = view.GetBackupFormats();
			model.SetBackupFormats(backupFormats);
		}

		private void view_SelectedNotebooksChanged()
		{
			List<Notebook> selectedNotebooks = view.GetSelectedNotebooks();
			model.SetSelectedNotebooks(selectedNotebooks);
		}

		private void view_BackupTypeChanged()
		{
			BackupType backupType = view.GetBackupType();
			model.SetBackupType(backupType);
		}

		/// <summary>
		/// async void is needed because the event is a plain Action.
		/// </summary>
		private async void model_AllNotebooksChanged()
		{
			await RefreshView();
		}

		private async Task RefreshView()
		{
			List<Notebook> allNotebooks = new List<Notebook>();

			try
			{
				allNotebooks = await model.GetAllNotebooks();
			}
			catch (System.Exception ex)
			{
				Utils.Logger.Error("EvernoteBackupSettingsPresenter.RefreshView: model.GetAllNotebooks {0}", ex.ToString());
			}
			
			// On failure the view receives an empty list.
			view.PopulateNotebooks(allNotebooks);

			List<Notebook> selectedNotebooks = new List<Notebook>();
			
			try
			{
				// This reads the database again and may write the default selection and the
				// notebook snapshot to the config.
				selectedNotebooks = await model.GetSelectedNotebooks();
			}
			catch (System.Exception ex)
			{
				Utils.Logger.Error("EvernoteBackupSettingsPresenter.RefreshView: model.GetSelectedNotebooks {0}", ex.ToString());
			}

			view.SetSelectedNotebooks(selectedNotebooks);

			List<BackupFormat> backupFormats = model.GetBackupFormats();
			view.SetBackupFormats(backupFormats);

			BackupType backupType = model.GetBackupType();
			view.SetBackupType(backupType);
		}
	}
}
