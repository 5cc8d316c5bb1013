/*
 * Keeps the application's settings as named strings through the inherited GetProp and SetProp.
 * Each typed property pairs with an _IsSet check: the getter parses the stored string and throws
 * InvalidOperationException when it is null or empty. On a run where SettingsFileName does not
 * exist yet, Initialize finds the newest older user.config under the per-user configuration folder
 * and reads its values. It rewrites the dates and time spans in the current culture's format, then
 * writes a fresh XML settings file from them. If nothing is found, it writes an empty one.
 * Instance creates the single object lazily under syncRoot.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.IO;
using System.Configuration;
using System.Collections.Generic;
using System.Globalization;
using Utils;

namespace Container
{
	public class ConfigProvider : ConfigProviderBase
	{
		#region Class ConfigProps

		/// <summary>
		/// Flat set of strings that PopulateConfig writes out; a null or empty property produces no
		/// element in the settings file.
		/// </summary>
		class ConfigProps
		{
			public string BackupDestination { get; set; }

			public string BackupPeriod { get; set; }

			public string NextBackupAt { get; set; }

			public string BackupError { get; set; }

			public string LastVersionCheckTime { get; set; }

			public string LastBackupAt { get; set; }

			public string VersionCheckPeriod { get; set; }

			public string MinimizeNotificationShown { get; set; }

			public string CloseNotificationShown { get; set; }

			public string SystemProp { get; set; }

			public string InstallId { get; set; }
		}

		#endregion

		#region Class ConfigPropsV2_1

		/// <summary>
		/// Same fields as ConfigProps without InstallId. It is filled from an older user.config
		/// file and normalised by Convert before BuildConfigFromV2_1 copies it across.
		/// </summary>
		class ConfigPropsV2_1
		{
			public string BackupDestination { get; set; }

			public string BackupPeriod { get; set; }

			public string NextBackupAt { get; set; }

			public string BackupError { get; set; }

			public string LastVersionCheckTime { get; set; }

			public string LastBackupAt { get; set; }

			public string VersionCheckPeriod { get; set; }

			public string MinimizeNotificationShown { get; set; }

			public string CloseNotificationShown { get; set; }

			public string SystemProp { get; set; }
		}

		#endregion

		#region

		/// <summary>
		/// Every _IsSet method treats null and empty alike, and every getter calls it first, so
		/// callers can test before reading instead of catching InvalidOperationException.
		/// </summary>
		public bool NextBackupAt_IsSet()
		{
			return !string.IsNullOrEmpty(GetProp("NextBackupAt"));
		}

		public DateTime NextBackupAt
		{
			get
			{
				if (NextBackupAt_IsSet())
				{
					// DateTime.Parse uses the current culture, matching the setter's
					// value.ToString(). Migrated dates are rewritten by Convert into this same
					// format so that this parse can read them.
					return DateTime.Parse(GetProp("NextBackupAt"));
				}
				else
				{
					throw new InvalidOperationException("NextBackupAt is not set.");
				}
			}
			set
			{
				SetProp("NextBackupAt", value.ToString());
			}
		}

		public bool LastBackupAt_IsSet()
		{
			return !string.IsNullOrEmpty(GetProp("LastBackupAt"));
		}

		public DateTime LastBackupAt
		{
			get
			{
				if (LastBackupAt_IsSet())
				{
					return DateTime.Parse(GetProp("LastBackupAt"));
				}
				else
				{
					throw new InvalidOperationException("LastBackupAt is not set.");
				}
			}
			set
			{
				SetProp("LastBackupAt", value.ToString());
			}
		}

		public bool SystemProp_IsSet()
		{
			return !string.IsNullOrEmpty(GetProp("SystemProp"));
		}

		public string SystemProp
		{
			get
			{
				if (SystemProp_IsSet())
				{
					return GetProp("SystemProp");
				}
				else
				{
					throw new InvalidOperationException("SystemProp is not set.");
				}
			}
			set
			{
				SetProp("SystemProp", value);
			}
		}

		public bool BackedBytesOnTheLastRun_IsSet()
		{
			return !string.IsNullOrEmpty(GetProp("BackedBytesOnTheLastRun"));
		}

		/// <summary>
		/// This key has no field in ConfigProps, so migration never sets it and it stays unset
		/// until this setter is first called.
		/// </summary>
		public long BackedBytesOnTheLastRun
		{
			get
			{
				if (BackedBytesOnTheLastRun_IsSet())
				{
					// long.Parse throws FormatException or OverflowException if the stored text is
					// not a whole number within the long range.
					return long.Parse(GetProp("BackedBytesOnTheLastRun"));
				}
				else
				{
					throw new InvalidOperationException("BackedBytesOnTheLastRun is not set.");
				}
			}
			set
			{
				SetProp("BackedBytesOnTheLastRun", value.ToString());
			}
		}

		public bool LastVersionCheckTime_IsSet()
		{
			return !string.IsNullOrEmpty(GetProp("LastVersionCheckTime"));
		}

		public DateTime LastVersionCheckTime
		{
			get
			{
				if (LastVersionCheckTime_IsSet())
				{
					return DateTime.Parse(GetProp("LastVersionCheckTime"));
				}
				else
				{
					throw new InvalidOperationException("LastVersionCheckTime is not set.");
				}
			}
			set
			{
				SetProp("LastVersionCheckTime", value.ToString());
			}
		}

		public bool MinimizeNotificationShown_IsSet()
		{
			return !string.IsNullOrEmpty(GetProp("MinimizeNotificationShown"));
		}

		/// <summary>
		/// bool.Parse accepts True or False in any letter case, and the setter writes True or
		/// False, so values round-trip.
		/// </summary>
		public bool MinimizeNotificationShown
		{
			get
			{
				if (MinimizeNotificationShown_IsSet())
				{
					return bool.Parse(GetProp("MinimizeNotificationShown"));
				}
				else
				{
					throw new InvalidOperationException("MinimizeNotificationShown is not set.");
				}
			}
			set
			{
				SetProp("MinimizeNotificationShown", value.ToString());
			}
		}

		public bool CloseNotificationShown_IsSet()
		{
			return !string.IsNullOrEmpty(GetProp("CloseNotificationShown"));
		}

		public bool CloseNotificationShown
		{
			get
			{
				if (CloseNotificationShown_IsSet())
				{
					return bool.Parse(GetProp("CloseNotificationShown"));
				}
				else
				{
					throw new InvalidOperationException("CloseNotificationShown is not set.");
				}
			}
			set
			{
				SetProp("CloseNotificationShown", value.ToString());
			}
		}

		public bool InstallId_IsSet()
		{
			return !string.IsNullOrEmpty(GetProp("InstallId"));
		}

		/// <summary>
		/// Migration never fills InstallId, because BuildConfigFromV2_1 leaves it null, so it stays
		/// unset until this setter is called.
		/// </summary>
		public string InstallId
		{
			get
			{
				if (InstallId_IsSet())
				{
					return GetProp("InstallId");
				}
				else
				{
					throw new InvalidOperationException("InstallId is not set.");
				}
			}
			set
			{
				SetProp("InstallId", value);
			}
		}

		public bool VersionCheckPeriod_IsSet()
		{
			return !string.IsNullOrEmpty(GetProp("VersionCheckPeriod"));
		}

		public TimeSpan VersionCheckPeriod
		{
			get
			{
				if (VersionCheckPeriod_IsSet())
				{
					// TimeSpan.ToString in the setter writes the constant format, for example
					// 1.02:00:00 for one day and two hours, which TimeSpan.Parse reads back
					// unchanged.
					return TimeSpan.Parse(GetProp("VersionCheckPeriod"));
				}
				else
				{
					throw new InvalidOperationException("VersionCheckPeriod is not set.");
				}
			}
			set
			{
				SetProp("VersionCheckPeriod", value.ToString());
			}
		}

		public bool BackupPeriod_IsSet()
		{
			return !string.IsNullOrEmpty(GetProp("BackupPeriod"));
		}

		public TimeSpan BackupPeriod
		{
			get
			{
				if (BackupPeriod_IsSet())
				{
					return TimeSpan.Parse(GetProp("BackupPeriod"));
				}
				else
				{
					throw new InvalidOperationException("BackupPeriod is not set.");
				}
			}
			set
			{
				SetProp("BackupPeriod", value.ToString());
			}
		}

		public bool BackupDestination_IsSet()
		{
			return !string.IsNullOrEmpty(GetProp("BackupDestination"));
		}

		public string BackupDestination
		{
			get
			{
				if (BackupDestination_IsSet())
				{
					return GetProp("BackupDestination");
				}
				else
				{
					throw new InvalidOperationException("BackupDestination is not set.");
				}
			}
			set
			{
				SetProp("BackupDestination", value);
			}
		}

		/// <summary>
		/// Like BackedBytesOnTheLastRun, this key has no field in ConfigProps and is never set by
		/// migration.
		/// </summary>
		public bool CheckForNewVersion_IsSet()
		{
			return !string.IsNullOrEmpty(GetProp("CheckForNewVersion"));
		}

		public bool CheckForNewVersion
		{
			get
			{
				if (CheckForNewVersion_IsSet())
				{
					return bool.Parse(GetProp("CheckForNewVersion"));
				}
				else
				{
					throw new InvalidOperationException("CheckForNewVersion is not set.");
				}
			}
			set
			{
				SetProp("CheckForNewVersion", value.ToString());
			}
		}

		#endregion

		// singleton
		protected static ConfigProvider instance = null;
		/// <summary>
		/// Double-checked locking on syncRoot. The outer test skips the lock once the object
		/// exists, and the inner test stops two threads that both saw null from each building one.
		/// </summary>
		public static ConfigProvider Instance
		{
			get
			{

				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new ConfigProvider();
						}
					}
				}
				return instance;
			}
		}

		/// <summary>
		/// Does nothing when SettingsFileName already exists, so migration runs at most once per
		/// settings file. Any exception is logged and swallowed, for example an unreadable old
		/// user.config or a date Convert cannot parse. If that happens before PopulateConfig
		/// writes, no file exists and the next call tries again.
		/// </summary>
		public override void Initialize()
		{
			try
			{
				lock (syncRoot)
				{
					// check if settings exist. If not we need to pick up previous ones.

					if (!File.Exists(SettingsFileName))
					{
						Logger.Trace("ConfigProvider.Initialize: settings file name {0} doesn't exist. Trying to find previous configs from 2.1.*", SettingsFileName);

						// Yields null when no older user.config is found or when it has no single
						// settings section.
						ConfigProps configProps = GetPreviousConfigProps();

						if (configProps == null)
						{
							Logger.Trace("ConfigProvider.MoveSettingsIfNecessary: no previous config. Taking default settings.");
							// Empty props produce a settings file that holds only the root
							// element.
							configProps = new ConfigProps();
						}
						else
						{
							Logger.Trace("ConfigProvider.MoveSettingsIfNecessary: previous config was found.");
						}

						// Logs every migrated value; the dump is written before PopulateConfig, so
						// it shows the values that are about to be saved.
						Logger.Trace("ConfigProvider.MoveSettingsIfNecessary: configProps: {0}", ObjectDumper.WriteToString(configProps));

						PopulateConfig(configProps);
						PrintConfigToLog();
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex.ToString());
			}
		}

		/// <summary>
		/// Builds one root element named RootElementName with a child per non-empty property, in a
		/// fixed order. It then replaces whatever is at SettingsFileName with this document.
		/// </summary>
		void PopulateConfig(ConfigProps configProps)
		{
			XDocument xDoc = new XDocument();
			XElement xRoot = new XElement(RootElementName);
			xDoc.Add(xRoot);

			if (!string.IsNullOrEmpty(configProps.BackupDestination))
			{
				xRoot.Add(new XElement("BackupDestination", configProps.BackupDestination));
			}

			if (!string.IsNullOrEmpty(configProps.BackupPeriod))
			{
				xRoot.Add(new XElement("BackupPeriod", configProps.BackupPeriod));
			}

			if (!string.IsNullOrEmpty(configProps.NextBackupAt))
			{
				xRoot.Add(new XElement("NextBackupAt", configProps.NextBackupAt));
			}

			if (!string.IsNullOrEmpty(configProps.BackupError))
			{
				xRoot.Add(new XElement("BackupError", configProps.BackupError));
			}

			if (!string.IsNullOrEmpty(configProps.LastVersionCheckTime))
			{
				xRoot.Add(new XElement("LastVersionCheckTime", configProps.LastVersionCheckTime));
			}

			if (!string.IsNullOrEmpty(configProps.LastBackupAt))
			{
				xRoot.Add(new XElement("LastBackupAt", configProps.LastBackupAt));
			}

			if (!string.IsNullOrEmpty(configProps.VersionCheckPeriod))
			{
				xRoot.Add(new XElement("VersionCheckPeriod", configProps.VersionCheckPeriod));
			}

			if (!string.IsNullOrEmpty(configProps.MinimizeNotificationShown))
			{
				xRoot.Add(new XElement("MinimizeNotificationShown", configProps.MinimizeNotificationShown));
			}

			if (!string.IsNullOrEmpty(configProps.CloseNotificationShown))
			{
				xRoot.Add(new XElement("CloseNotificationShown", configProps.CloseNotificationShown));
			}

			if (!string.IsNullOrEmpty(configProps.SystemProp))
			{
				xRoot.Add(new XElement("SystemProp", configProps.SystemProp));
			}

			if (!string.IsNullOrEmpty(configProps.InstallId))
			{
				xRoot.Add(new XElement("InstallId", configProps.InstallId));
			}

			// The file is written indented and without an XML declaration.
			XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
			xmlWriterSettings.OmitXmlDeclaration = true;
			xmlWriterSettings.Indent = true;
			// XmlWriter.Create with a path creates the file or truncates an existing one, so any
			// earlier contents are lost.
			using (XmlWriter xmlWriter = XmlWriter.Create(SettingsFileName, xmlWriterSettings))
			{
				xDoc.WriteTo(xmlWriter);
			}
		}

		/// <summary>
		/// Climbs three parent folders from the per-user config path, so that user.config files of
		/// every version and install folder under the application folder become candidates. A null
		/// parent, a missing folder, or no file found is logged and yields null.
		/// </summary>
		ConfigProps GetPreviousConfigProps()
		{
			ConfigProps configProps = null;
			Configuration currentConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

			if (currentConfig != null)
			{
				string fullConfigFileName = currentConfig.FilePath; // %appdata%\Container\Container.exe_Url_hdfovbd5olfx4b5ambuehgpzxkbna2cp\2.1.1.0\user.config
				if (!string.IsNullOrEmpty(fullConfigFileName))
				{
					Logger.Trace("ConfigProvider.GetPreviousConfigProps: fullConfigFileName: {0}", fullConfigFileName);

					// %appdata%\Container\Container.exe_Url_hdfovbd5olfx4b5ambuehgpzxkbna2cp\2.1.1.0\
					DirectoryInfo versionDirectoryInfo = new DirectoryInfo(fullConfigFileName).Parent;
					if (versionDirectoryInfo != null)
					{
						// %appdata%\Container\Container.exe_Url_hdfovbd5olfx4b5ambuehgpzxkbna2cp
						DirectoryInfo installDirectoryInfo = versionDirectoryInfo.Parent;
						if (installDirectoryInfo != null)
						{
							// %appdata%\Container
							DirectoryInfo appDirectoryInfo = installDirectoryInfo.Parent;
							if (appDirectoryInfo != null)
							{
								Logger.Trace("ConfigProvider.GetPreviousConfigProps: appDirectory: {0}", appDirectoryInfo.FullName);

								if (Directory.Exists(appDirectoryInfo.FullName))
								{
									// The search starts at the application folder, so files there
									// are skipped and the candidates are two or more levels down.
									string newestConfig = GetBestVer2_1Config(appDirectoryInfo.FullName);
									if (!string.IsNullOrEmpty(newestConfig))
									{
										Logger.Trace("ConfigProvider.GetPreviousConfigProps: newestConfig: {0}; LastWriteTime: {1}", newestConfig, File.GetLastWriteTime(newestConfig));
										ConfigPropsV2_1 props = BuildV2_1Config(newestConfig);
										if (props != null)
										{
											Logger.Trace("ConfigProvider.GetPreviousConfigProps: got v2_1Config config: {0}", ObjectDumper.WriteToString(props));
											configProps = BuildConfigFromV2_1(props);
										}
										else
										{
											Logger.Error("ConfigProvider.GetPreviousConfigProps: v2_1Config is null");
										}
									}
									else
									{
										Logger.Trace("ConfigProvider.GetPreviousConfigProps: newestConfig is null");
									}
								}
								else
								{
									Logger.Warn("ConfigProvider.GetPreviousConfigProps: directory {0} doesn't exist.", appDirectoryInfo.FullName);
								}
							}
							else
							{
								Logger.Error("ConfigProvider.GetPreviousConfigProps: appDirectoryInfo is null.");
							}
						}
						else
						{
							Logger.Error("ConfigProvider.GetPreviousConfigProps: installDirectoryInfo is null.");
						}
					}
					else
					{
						Logger.Error("ConfigProvider.GetPreviousConfigProps: versionDirectoryInfo is null.");
					}
				}
				else
				{
					Logger.Error("ConfigProvider.GetPreviousConfigProps: no fullConfigFileName.");
				}
			}
			else
			{
				Logger.Trace("ConfigProvider.GetPreviousConfigProps: currentConfig is null.");
			}
			return configProps;
		}

		/// <summary>
		/// Copies every field one to one; InstallId stays null, so PopulateConfig writes no
		/// InstallId element for migrated settings.
		/// </summary>
		ConfigProps BuildConfigFromV2_1(ConfigPropsV2_1 conf)
		{
			ConfigProps configProps = new ConfigProps();

			configProps.BackupDestination = conf.BackupDestination;
			configProps.BackupPeriod = conf.BackupPeriod;
			configProps.NextBackupAt = conf.NextBackupAt;
			configProps.BackupError = conf.BackupError;
			configProps.LastVersionCheckTime = conf.LastVersionCheckTime;
			configProps.LastBackupAt = conf.LastBackupAt;
			configProps.VersionCheckPeriod = conf.VersionCheckPeriod;
			configProps.MinimizeNotificationShown = conf.MinimizeNotificationShown;
			configProps.CloseNotificationShown = conf.CloseNotificationShown;
			configProps.SystemProp = conf.SystemProp;

			return configProps;
		}

		/// <summary>
		/// Returns an empty string when no user.config exists anywhere below directoryName.
		/// </summary>
		string GetBestVer2_1Config(string directoryName)
		{
			string newestFileName = string.Empty;
			FindNewestFile(directoryName, ref newestFileName);
			return newestFileName;
		}

		/// <summary>
		/// Depth-first search of every user.config file under each subdirectory of directory; files
		/// sitting directly in the starting directory are not looked at. Ties keep the first file found.
		/// </summary>
		void FindNewestFile(string directory, ref string newestFileName)
		{
			string[] versionDirectories = Directory.GetDirectories(directory);

			foreach (string versionDirectory in versionDirectories)
			{
				string[] configFiles = Directory.GetFiles(versionDirectory, "user.config");

				foreach (string configFile in configFiles)
				{
					Logger.Trace("ConfigProvider.FindNewestFile: path: {0}; last write time: {1}", configFile, File.GetLastWriteTime(configFile));

					// The first file found seeds the comparison, and the strict greater-than below
					// then compares it with itself and leaves it in place.
					if (string.IsNullOrEmpty(newestFileName))
					{
						newestFileName = configFile;
					}
					if (File.GetLastWriteTime(configFile) > File.GetLastWriteTime(newestFileName))
					{
						newestFileName = configFile;
					}
				}

				// Recursing after this folder's own files lets files at any depth below compete
				// with files found higher up.
				FindNewestFile(versionDirectory, ref newestFileName);
			}
		}

		/// <summary>
		/// Expects exactly one Container.Properties.Settings element anywhere in the document; zero
		/// or several are logged and give null. XDocument.Load throws on a missing or malformed
		/// file, and that exception reaches Initialize's catch.
		/// </summary>
		ConfigPropsV2_1 BuildV2_1Config(string newestConfig)
		{
			ConfigPropsV2_1 props = null;

			XDocument doc = XDocument.Load(newestConfig);

			IEnumerable<XElement> settingsSections = doc.Descendants("Container.Properties.Settings");

			if (settingsSections != null)
			{
				if (settingsSections.Count() == 1)
				{
					XElement settingsElement = settingsSections.ElementAt(0);

					if (settingsElement != null)
					{
						props = new ConfigPropsV2_1();

						props.BackupDestination = GetSettingValue(settingsElement, "BackupDestination");
						props.BackupPeriod = GetSettingValue(settingsElement, "BackupPeriod");
						props.NextBackupAt = GetSettingValue(settingsElement, "NextBackupAt");
						props.BackupError = GetSettingValue(settingsElement, "BackupError");
						props.LastVersionCheckTime = GetSettingValue(settingsElement, "LastVersionCheckTime");
						props.LastBackupAt = GetSettingValue(settingsElement, "LastBackupAt");
						props.VersionCheckPeriod = GetSettingValue(settingsElement, "VersionCheckPeriod");
						props.MinimizeNotificationShown = GetSettingValue(settingsElement, "MinimizeNotificationShown");
						props.CloseNotificationShown = GetSettingValue(settingsElement, "CloseNotificationShown");
						props.SystemProp = GetSettingValue(settingsElement, "SystemProp");

						// Normalises the raw text before it is copied into ConfigProps.
						props = Convert(props);
					}
					else
					{
						Logger.Error("ConfigProvider.BuildV2_1Config: settingsElement is null");
					}
				}
				else
				{
					Logger.Error("ConfigProvider.BuildV2_1Config: settingsSections count: {0}", settingsSections.Count());
				}
			}
			else
			{
				Logger.Error("ConfigProvider.BuildV2_1Config: settingsSections is null");
			}

			return props;
		}

		/// <summary>
		/// Each date is parsed with the current culture first and, only if that fails, with en-US.
		/// It is then rewritten with the current culture's ToString, so the typed getters can parse
		/// it later. VersionCheckPeriod gets the same treatment as a TimeSpan. For example, a
		/// month/day/year value that the current culture rejects is read through en-US and stored
		/// again in the current format. Null fields become empty strings, and text neither culture
		/// accepts throws FormatException. BackupDestination and SystemProp pass through unchanged.
		/// </summary>
		ConfigPropsV2_1 Convert(ConfigPropsV2_1 props)
		{
			// american culture
			// date option: month/day/year;
			// AM - PM;
			// timespan: day.hours:minutes:seconds;
			CultureInfo amCulture = new CultureInfo("en-US");

			// BackupPeriod is not reparsed here, so its text is kept as it was stored.
			if (string.IsNullOrEmpty(props.BackupPeriod))
			{
				props.BackupPeriod = string.Empty;
			}

			if (!string.IsNullOrEmpty(props.NextBackupAt))
			{
				DateTime dateTimeParsed;
				if (DateTime.TryParse(props.NextBackupAt, out dateTimeParsed))
				{
					props.NextBackupAt = dateTimeParsed.ToString();
				}
				else
				{
					props.NextBackupAt = DateTime.Parse(props.NextBackupAt, amCulture).ToString();
				}
			}
			else
			{
				props.NextBackupAt = string.Empty;
			}

			if (string.IsNullOrEmpty(props.BackupError))
			{
				props.BackupError = string.Empty;
			}

			if (!string.IsNullOrEmpty(props.LastVersionCheckTime))
			{
				DateTime dateTimeParsed;
				if (DateTime.TryParse(props.LastVersionCheckTime, out dateTimeParsed))
				{
					props.LastVersionCheckTime = dateTimeParsed.ToString();
				}
				else
				{
					props.LastVersionCheckTime = DateTime.Parse(props.LastVersionCheckTime, amCulture).ToString();
				}
			}
			else
			{
				props.LastVersionCheckTime = string.Empty;
			}

			if (!string.IsNullOrEmpty(props.LastBackupAt))
			{
				DateTime dateTimeParsed;
				if (DateTime.TryParse(props.LastBackupAt, out dateTimeParsed))
				{
					props.LastBackupAt = dateTimeParsed.ToString();
				}
				else
				{
					props.LastBackupAt = DateTime.Parse(props.LastBackupAt, amCulture).ToString();
				}
			}
			else
			{
				props.LastBackupAt = string.Empty;
			}

			if (!string.IsNullOrEmpty(props.VersionCheckPeriod))
			{
				TimeSpan timeSpanParsed;
				if (TimeSpan.TryParse(props.VersionCheckPeriod, out timeSpanParsed))
				{
					props.VersionCheckPeriod = timeSpanParsed.ToString();
				}
				else
				{
					props.VersionCheckPeriod = TimeSpan.Parse(props.VersionCheckPeriod, amCulture).ToString();
				}
			}
			else
			{
				props.VersionCheckPeriod = string.Empty;
			}

			if (string.IsNullOrEmpty(props.MinimizeNotificationShown))
			{
				props.MinimizeNotificationShown = string.Empty;
			}

			if (string.IsNullOrEmpty(props.CloseNotificationShown))
			{
				props.CloseNotificationShown = string.Empty;
			}
			return props;
		}

		/// <summary>
		/// Scans only the direct children for a name attribute equal to name. If several match, the
		/// last one wins, and no match gives an empty string.
		/// </summary>
		static string GetSettingValue(XElement settingsElement, string name)
		{
			string result = string.Empty;

			var appSettingsElements = settingsElement.Elements();
			if (appSettingsElements != null)
			{
				foreach (XElement child in appSettingsElements)
				{
					XAttribute attr = child.Attribute("name");
					if (attr != null)
					{
						if (attr.Value == name)
						{
							// XElement.Value joins all descendant text, so the text nested inside
							// a matching setting element is returned.
							result = child.Value;
						}
					}
					else
					{
						// Logged once for each child without a name attribute on every call, so
						// one such child is reported for each setting looked up.
						Logger.Error("ConfigProvider.GetSettingValue: {0} attribute is null", name);
					}
				}
			}

			return result;
		}
	}
}
