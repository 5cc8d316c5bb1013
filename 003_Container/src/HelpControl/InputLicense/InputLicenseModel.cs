/*
 * Holds the license controller that the input-license presenter uses to validate and store a new
 * key.
 */
namespace Container.HelpControl.InputLicense
{
    internal class InputLicenseModel
	{
        public LicenseController LicenseController { get; private set; }

        public InputLicenseModel( LicenseController licenseController )
        {
            LicenseController = licenseController;
        }
	}
}
