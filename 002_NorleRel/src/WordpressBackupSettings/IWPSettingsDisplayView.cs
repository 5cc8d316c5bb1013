/*
 * Declares the view contract for showing the backup settings. It has one setter per SSH, FTP and
 * MySQL field. Every text setter also takes an isHint flag. Port and protocol setters take only
 * the typed value, so implementations format those themselves. Implementations decide what the
 * hint flag changes on screen.
 */
namespace NorleRel.WordpressBackupSettings
{
    using WinSCP;
    
    interface IWPSettingsDisplayView
    {
        void SetSSHHostName(string host, bool isHint);
        void SetSSHPort(uint port);
        void SetSSHUserName(string user, bool isHint);
        void SetSSHPassword(string password, bool isHint);

        void SetFTPProtocol(Protocol protocol);
        void SetFTPHostName(string host, bool isHint);
        void SetFTPPort(uint port);
        void SetFTPWPDirectory(string directory, bool isHint);
        void SetFTPUserName(string user, bool isHint);
        void SetFTPPassword(string password, bool isHint);

        void SetMySQLHostName(string host, bool isHint);
        void SetMySQLPort(uint port);
        void SetMySQLUserName(string user, bool isHint);
        void SetMySQLPassword(string password, bool isHint);
        void SetMySQLDatabaseName(string database, bool isHint);
    }
}
