/*
 * Describes a licence key entry dialog that raises KeyInserted and exposes the entered Key.
 */
using System;

namespace Container.HelpControl.InputLicense
{
    interface IInputLicenseView : IDisposable
    {
        event Action KeyInserted;

        string Key { get; }

        void ShowView();

        void CloseView();

        void ShowError(string message);
    }
}
