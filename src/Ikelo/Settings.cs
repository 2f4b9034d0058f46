using System;
using System.Xml.Linq;
using telmeren.IO;
using telmeren.Ikelo.Core;

namespace telmeren.Ikelo.Core
{
	public enum MeasurementTypes
	{
		PostureBacklight
	}
}

namespace telmeren.Ikelo
{
	#region Configuration File

	/// <summary>
	/// A station's config file: root element "config" with a "version" attribute that picks
	/// the parser. Derived classes read and write their own elements.
	/// </summary>
	public class ConfigFile
	{
		public telmeren.Ikelo.Hardware.CameraProperties CameraProperties { get; set; }
		public MeasurementTypes MeasurementType { get; set; }

		public ConfigFile()
		{
		}

		public ConfigFile(string fileName)
		{
			XDocument xDoc = XDocument.Load(fileName);
			XAttribute v = xDoc.Root.Attribute("version");
			int version = v == null ? 0 : Int32.Parse(v.Value);

			if (version == 0)
				ParseInnerXml_v0(xDoc);
			else if (version == 1)
				ParseInnerXml_v1(xDoc);
			else
				ParseInnerXml_v2(xDoc);

			var current = (VersionAttribute)Attribute.GetCustomAttribute(GetType(), typeof(VersionAttribute));
			if (current != null && current.AutoUpdate && version < current.Version)
			{
				xDoc.Root.SetAttributeValue("version", current.Version);
				SaveInnerXml(xDoc);
				xDoc.Save(fileName);
			}
		}

		protected virtual void ParseInnerXml_v0(XDocument xDoc)
		{
			// a version-0 file names no cameras
			CameraProperties = telmeren.Ikelo.Hardware.CameraProperties.DefaultBacklight;
		}

		protected virtual void ParseInnerXml_v1(XDocument xDoc)
		{
		}

		protected virtual void ParseInnerXml_v2(XDocument xDoc)
		{
		}

		protected virtual void SaveInnerXml(XDocument xDoc)
		{
			if (xDoc.Root.Element("Cameras") == null)
				xDoc.Root.Add(new XElement("Cameras"));
			UpdateElement(xDoc.Root, "MeasurementType", MeasurementType.ToString());
		}

		protected void UpdateElement(XElement parent, XElement child)
		{
			XElement old = parent.Element(child.Name);
			if (old != null)
				old.Remove();
			parent.Add(child);
		}

		protected void UpdateElement(XElement parent, string name, string value)
		{
			UpdateElement(parent, new XElement(name, value));
		}
	}

	#endregion


	#region Settings

	public class Settings
	{
		protected static Settings defaultInstance;

		public static Settings Default
		{
			get
			{
				if (defaultInstance == null)
					defaultInstance = new Settings();
				return defaultInstance;
			}
		}

		public string DataFolder { get; set; }
		public string ErrorFolder { get; set; }
		public string SettingsFolder { get; set; }
		public MeasurementTypes MeasurementType { get; set; }

		public Settings()
		{
			CreateDefaultFolders();
		}

		protected virtual void CreateDefaultFolders()
		{
		}
	}

	#endregion
}
