/*
 * Connects a settings view to the stored configuration. The constructor keeps the model and view,
 * subscribes to SettingsChanged only when the view also implements IWPSettingsConfiguratorView,
 * and then calls RefreshView to fill the view. A view that shows settings but does not edit them
 * is therefore filled once and never writes back. RefreshView sends each stored setting with the
 * flag false, or a sample placeholder with the flag true when nothing is stored.
 * View_SettingsChanged copies every field from the view back into Config.
 */
using System;

namespace NorleRel.WordpressBackupSettings
{
    internal class WPSettingsPresenter
    {
        WPSettingsModel model = null;
        IWPSettingsDisplayView view = null;

        public WPSettingsPresenter(WPSettingsModel model, IWPSettingsDisplayView view)
        {
            this.model = model;
            this.view = view;
            if (view is IWPSettingsConfiguratorView)
            {
                ((IWPSettingsConfiguratorView)view).SettingsChanged += View_SettingsChanged;
            }
            // This runs last, so the view shows the stored values as soon as the presenter exists,
            // including the defaults the model constructor has already filled in.
            RefreshView();
        }
        /// <summary>
        /// This handler reads every field on each change, not just the one that was edited, and
        /// writes them all into Config.
        /// </summary>
        void View_SettingsChanged()
        {
            IWPSettingsConfiguratorView v = (IWPSettingsConfiguratorView)view;

            // The SSH port arrives as text. For example, "2222" is stored as 2222, while text that
            // does not parse, such as "abc" or an empty string, leaves the previous SSHPort in
            // place.
            int sshPort;
            if (Int32.TryParse(v.GetSSHPort(), out sshPort))
            {
                model.Config.SSHPort = sshPort;
            }
            model.Config.SSHHostName = v.GetSSHHostName();
            model.Config.SSHUserName = v.GetSSHUserName();
            model.Config.SSHPassword = v.GetSSHPassword();

            model.Config.FTPProtocol = v.GetFTPProtocol();
            model.Config.FTPHostName = v.GetFTPHostName();
            // The FTP and MySQL ports come from the view as unsigned numbers and are cast to int
            // for storage; RefreshView casts them back to uint.
            model.Config.FTPPort = (int)v.GetFTPPort();
            model.Config.FTPWPDirectory = v.GetFTPWPDirectory();
            model.Config.FTPUserName = v.GetFTPUserName();
            model.Config.FTPPassword = v.GetFTPPassword();            

            model.Config.MySQLHostName = v.GetMySQLHostName();
            model.Config.MySQLPort = (int) v.GetMySQLPort();
            model.Config.MySQLUserName = v.GetMySQLUserName();
            model.Config.MySQLPassword = v.GetMySQLPassword();
            model.Config.MySQLDatabaseName = v.GetMySQLDatabaseName();
        }

        void RefreshView()
        {
            // The protocol and the three ports are sent as they are, because the model constructor
            // gives them defaults when unset. The text fields below fall back to placeholders
            // instead.
            view.SetFTPProtocol(model.Config.FTPProtocol);
            if (model.Config.FTPHostName_IsSet())
            {
                view.SetFTPHostName(model.Config.FTPHostName, false);
            }
            else
            {
                // A second argument of true marks the text as a sample placeholder rather than a
                // stored value; the false branches pass the real setting.
                view.SetFTPHostName("ftphost.myhosting.com", true);
            }
            view.SetFTPPort((uint)model.Config.FTPPort);
            if (model.Config.FTPWPDirectory_IsSet())
            {
                view.SetFTPWPDirectory(model.Config.FTPWPDirectory, false);
            }
            else
            {
                view.SetFTPWPDirectory("/home/myname/mysite.com", true);
            }
            if (model.Config.FTPUserName_IsSet())
            {
                view.SetFTPUserName(model.Config.FTPUserName, false);
            }
            else
            {
                view.SetFTPUserName("ftpuser", true);
            }
            // The stored password goes to the view in full (the views mask it), so saving the
            // dialog again keeps it; the hint flag shows whether a password exists.
            if (model.Config.FTPPassword_IsSet())
            {
                view.SetFTPPassword(model.Config.FTPPassword, false);
            }
            else
            {
                // With no stored password, a string of asterisks is sent as the placeholder, with
                // the flag true.
                view.SetFTPPassword("*******", true);
            }
            if (model.Config.SSHHostName_IsSet())
            {
                view.SetSSHHostName(model.Config.SSHHostName, false);
            }
            else
            {
                view.SetSSHHostName("sshhost.myhosting.com", true);
            }
            view.SetSSHPort((uint)model.Config.SSHPort);
            if (model.Config.SSHUserName_IsSet())
            {
                view.SetSSHUserName(model.Config.SSHUserName, false);
            }
            else
            {
                view.SetSSHUserName("sshuser", true);
            }
            if (model.Config.SSHPassword_IsSet())
            {
                view.SetSSHPassword(model.Config.SSHPassword, false);
            }
            else
            {
                view.SetSSHPassword("*******", true);
            }
            if (model.Config.MySQLHostName_IsSet())
            {
                view.SetMySQLHostName(model.Config.MySQLHostName, false);
            }
            else
            {
                view.SetMySQLHostName("mysql.mysite.com", true);
            }
            view.SetMySQLPort((uint)model.Config.MySQLPort);
            if (model.Config.MySQLDatabaseName_IsSet())
            {
                view.SetMySQLDatabaseName(model.Config.MySQLDatabaseName, false);
            }
            else
            {
                view.SetMySQLDatabaseName("mysitedatabase", true);
            }
            if (model.Config.MySQLUserName_IsSet())
            {
                view.SetMySQLUserName(model.Config.MySQLUserName, false);
            }
            else
            {
                view.SetMySQLUserName("mysitesqluser", true);
            }
            if (model.Config.MySQLPassword_IsSet())
            {
                view.SetMySQLPassword(model.Config.MySQLPassword, false);
            }
            else
            {
                view.SetMySQLPassword("*******", true);
            }                                
        }
    }
}
