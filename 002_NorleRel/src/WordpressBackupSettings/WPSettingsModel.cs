/*
 * Fills in default connection settings on NorleRelConfigProvider.Instance and exposes that
 * instance as Config. The constructor runs SetupDefaultValues, which sets SFTP as the protocol,
 * port 22 for FTP and SSH, and port 3306 for MySQL.
 */
namespace NorleRel.WordpressBackupSettings
{
    internal class WPSettingsModel
    {
        public WPSettingsModel()
        {
            Utils.Logger.Trace("WordpressBackupSettingsModel.WordpressBackupSettingsModel begin");
            SetupDefaultValues();
            Utils.Logger.Trace("WordpressBackupSettingsModel.WordpressBackupSettingsModel end");
        }

        public NorleRelConfigProvider Config
        {
            get
            {
                return NorleRelConfigProvider.Instance;
            }
        }

        void SetupDefaultValues()
        {
            Utils.Logger.Trace("WordpressBackupSettingsModel.SetupDefaultValues begin");
            // Each default is written only when its _IsSet check reports no stored value, so
            // building a model leaves settings the user already saved as they are.
            if (!NorleRelConfigProvider.Instance.FTPProtocol_IsSet())
            {
                NorleRelConfigProvider.Instance.FTPProtocol = WinSCP.Protocol.Sftp;
            }
            if (!NorleRelConfigProvider.Instance.FTPPort_IsSet())
            {
                NorleRelConfigProvider.Instance.FTPPort = 22;
            }
            if (!NorleRelConfigProvider.Instance.SSHPort_IsSet())
            {
                NorleRelConfigProvider.Instance.SSHPort = 22;
            }
            if (!NorleRelConfigProvider.Instance.MySQLPort_IsSet())
            {
                NorleRelConfigProvider.Instance.MySQLPort = 3306;
            }                        
            Utils.Logger.Trace("WordpressBackupSettingsModel.SetupDefaultValues end");
        }
    }
}
