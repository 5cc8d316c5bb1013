using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Utils;

namespace Container
{
	/// <summary>
	/// The program's own XML settings file, one per program: %APPDATA%\&lt;program&gt;\&lt;program&gt;.xml,
	/// outside %LOCALAPPDATA%, where the 2.1 user.config files are searched. A single value is a
	/// child of the root element; a list is a child holding one element per item. Every change is
	/// written to the file at once.
	/// </summary>
	public abstract class ConfigProviderBase
	{
		protected static object syncRoot = new object();

		protected static string ProgramName
		{
			get
			{
				Assembly entryAssembly = Assembly.GetEntryAssembly();
				return entryAssembly != null
					? entryAssembly.GetName().Name
					: System.Diagnostics.Process.GetCurrentProcess().ProcessName;
			}
		}

		protected string SettingsFileName
		{
			get
			{
				// The folder is made here, as ConfigProvider writes the file directly on migration.
				string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProgramName);
				Directory.CreateDirectory(folder);
				return Path.Combine(folder, ProgramName + ".xml");
			}
		}

		protected string RootElementName
		{
			get { return "Settings"; }
		}

		/// <summary>
		/// Creates an empty settings file when there is none.
		/// </summary>
		public virtual void Initialize()
		{
			lock (syncRoot)
			{
				if (!File.Exists(SettingsFileName))
				{
					Save(new XElement(RootElementName));
				}
			}
		}

		/// <summary>
		/// Returns null when the value is not stored.
		/// </summary>
		protected string GetProp(string name)
		{
			lock (syncRoot)
			{
				XElement element = Load().Element(name);
				return element == null ? null : element.Value;
			}
		}

		/// <summary>
		/// A null value removes the setting.
		/// </summary>
		protected void SetProp(string name, string value)
		{
			lock (syncRoot)
			{
				XElement root = Load();
				root.SetElementValue(name, value);
				Save(root);
			}
		}

		/// <summary>
		/// Returns null when the list is not stored.
		/// </summary>
		protected List<string> GetProps(string name)
		{
			lock (syncRoot)
			{
				XElement element = Load().Element(name);
				return element == null ? null : element.Elements().Select(e => e.Value).ToList();
			}
		}

		protected void SetProp(string name, string childName, List<string> values)
		{
			lock (syncRoot)
			{
				XElement root = Load();
				root.SetElementValue(name, null);
				root.Add(new XElement(name, values.Select(v => new XElement(childName, v))));
				Save(root);
			}
		}

		/// <summary>
		/// Writes every stored setting to the log; passwords are masked.
		/// </summary>
		public void PrintConfigToLog()
		{
			lock (syncRoot)
			{
				Logger.Trace("ConfigProviderBase: settings file {0}", SettingsFileName);
				foreach (XElement element in Load().Elements())
				{
					bool secret = element.Name.LocalName.IndexOf("Password", StringComparison.OrdinalIgnoreCase) >= 0;
					Logger.Trace("ConfigProviderBase: {0} = {1}", element.Name.LocalName, secret ? "***" : element.Value);
				}
			}
		}

		XElement Load()
		{
			if (!File.Exists(SettingsFileName))
			{
				return new XElement(RootElementName);
			}

			return XDocument.Load(SettingsFileName).Root;
		}

		void Save(XElement root)
		{
			XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
			xmlWriterSettings.OmitXmlDeclaration = true;
			xmlWriterSettings.Indent = true;
			using (XmlWriter xmlWriter = XmlWriter.Create(SettingsFileName, xmlWriterSettings))
			{
				new XDocument(root).WriteTo(xmlWriter);
			}
		}
	}
}
