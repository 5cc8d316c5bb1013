/*
 * Declares the view contract for editing the backup settings. It extends the display contract with
 * getters that read back the entered SSH, FTP and MySQL values, and with an event that signals
 * changes. The SSH port comes back as a string, while the FTP and MySQL ports come back as uint.
 */
namespace NorleRel.WordpressBackupSettings
{
    using WinSCP;
    using System;
    using System.Windows.Forms;
    
    interface IWPSettingsConfiguratorView: IWPSettingsDisplayView
    {
        string GetSSHHostName();
        string GetSSHPort();
        string GetSSHUserName();
        string GetSSHPassword();

        Protocol GetFTPProtocol();
        string GetFTPHostName();
        uint GetFTPPort();
        string GetFTPWPDirectory();
        string GetFTPUserName();
        string GetFTPPassword();

        string GetMySQLHostName();
        uint GetMySQLPort();
        string GetMySQLUserName();
        string GetMySQLPassword();
        string GetMySQLDatabaseName();


        event Action SettingsChanged;
    }
}
