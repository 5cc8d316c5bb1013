/*
 * Connects the key dialog to the license controller. When the view reports a key, the controller
 * tries to store it. On success the dialog closes; on failure an error is shown and the dialog
 * stays open for another attempt.
 */
namespace Container.HelpControl.InputLicense
{
    internal class InputLicensePresenter
	{
        private InputLicenseModel model = null;
        private IInputLicenseView view = null;

        public InputLicensePresenter( InputLicenseModel model, IInputLicenseView view )
        {
            this.model = model;
            this.view = view;
            this.view.KeyInserted += view_KeyInserted;
        }

        private void view_KeyInserted()
        {
            if (model.LicenseController.SetNewLicenseKey(view.Key) == true)
            {
                view.CloseView();
            }
            else
            {
                view.ShowError("You have entered an invalid license key.");
            }
        }
	}
}
