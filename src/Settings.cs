/*
 * Adds backlight settings to the shared config file: a lights fader, a fader default value and a
 * threshold median factor. These are read in the v0, v1 and v2 parse overrides and written back in
 * SaveInnerXml, and camera properties are also parsed from v1 on. Missing optional elements fall
 * back to the same defaults the constructor sets. Settings supplies a lazily created shared
 * instance and creates per-user and machine-wide folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using telmeren.Ikelo;
using telmeren.IO;
using telmeren.Ikelo.Core;

namespace telmeren.Ikelo.Backlight
{
	#region Configuration File

	[System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	[telmeren.IO.VersionAttribute(AutoUpdate = true, Version = 2)]
	public class ConfigFile : telmeren.Ikelo.ConfigFile
	{
		/// <summary>
		/// Saved only when non-null, and always rebuilt during parsing.
		/// </summary>
		public telmeren.Ikelo.Backlight.Hardware.LightsFader LightFader { get; set; }		

		public double FaderDefaultValue { get; set; }
		public double ThreshloldMedianFactor { get; set; }

		/// <summary>
		/// The parse overrides repeat 0.0 and 1.15 as fallbacks for missing elements, so a loaded
		/// file and a fresh object agree.
		/// </summary>
		public ConfigFile()
			: base()
		{
			FaderDefaultValue = 0.0;
			ThreshloldMedianFactor = 1.15;
			CameraProperties = telmeren.Ikelo.Hardware.CameraProperties.DefaultBacklight;
			MeasurementType = MeasurementTypes.PostureBacklight;
		}

		public ConfigFile(string fileName)
			: base(fileName)
		{
		}

		#region IConfigFile Members

		protected override void ParseInnerXml_v0(System.Xml.Linq.XDocument xDoc)
		{            
            base.ParseInnerXml_v0(xDoc);

            // Requires a root named config with WeightScale/SerialNumber. A missing element throws
            // NullReferenceException and a non-numeric value throws FormatException before any
            // optional element is read.
            int ws_serial = Int32.Parse(xDoc.Element("config").Element("WeightScale").Element("SerialNumber").Value);

            // Fallback fader on the weight scale's serial and analog output 0, so a file without a
            // LightFader element still yields a fader.
            LightFader = new Hardware.LightsFader(ws_serial, 0);

            if (xDoc.Root.Element("LightFader") != null)
            {
                LightFader = Hardware.LightsFader.ParseXml(xDoc.Root.Element("LightFader"));
            }

			var e = xDoc.Root.Element("MeasurementType");
			// Enum.Parse is case-sensitive here and throws on a name that is not a
			// MeasurementTypes member.
			if (e != null)
				MeasurementType = (MeasurementTypes)Enum.Parse(typeof(MeasurementTypes), e.Value);
			else
				MeasurementType = MeasurementTypes.PostureBacklight;

            e = xDoc.Root.Element("FaderDefaultValue");
            if (e != null)
            {
                // double.Parse uses the current culture, matching the ToString calls in
                // SaveInnerXml only when the culture is the same.
                FaderDefaultValue = double.Parse(e.Value);
            }
            else
            {
                FaderDefaultValue = 0.0;
            }

            e = xDoc.Root.Element("ThresholdMedianFactor");
            if (e != null)
            {
                ThreshloldMedianFactor = double.Parse(e.Value);
            }
            else
            {
                ThreshloldMedianFactor = 1.15;
            }

		}        

        protected override void ParseInnerXml_v1(System.Xml.Linq.XDocument xDoc)
        {
            base.ParseInnerXml_v1(xDoc);
            int ws_serial = Int32.Parse(xDoc.Element("config").Element("WeightScale").Element("SerialNumber").Value);

            LightFader = new Hardware.LightsFader(ws_serial, 0);

            if (xDoc.Root.Element("LightFader") != null)
            {
                LightFader = Hardware.LightsFader.ParseXml(xDoc.Root.Element("LightFader"));
            }

            var e = xDoc.Root.Element("MeasurementType");
            if (e != null)
                MeasurementType = (MeasurementTypes)Enum.Parse(typeof(MeasurementTypes), e.Value);
            else
                MeasurementType = MeasurementTypes.PostureBacklight;

            e = xDoc.Root.Element("FaderDefaultValue");
            if (e != null)
            {
                FaderDefaultValue = double.Parse(e.Value);
            }
            else
            {
                FaderDefaultValue = 0.0;
            }

            e = xDoc.Root.Element("ThresholdMedianFactor");
            if (e != null)
            {
                ThreshloldMedianFactor = double.Parse(e.Value);
            }
            else
            {
                ThreshloldMedianFactor = 1.15;
            }

            // The Cameras element must exist, since Element is called on it directly; only its
            // CameraProperties child is optional.
            e = xDoc.Root.Element("Cameras");
            e = e.Element("CameraProperties");
            if (e != null)
            {
                // Any failure parsing the camera block is swallowed and replaced by the backlight
                // defaults rather than aborting the load.
                try
                {
                    CameraProperties = telmeren.Ikelo.Hardware.CameraProperties.ParseFromXml(e);
                }
                catch
                {
                    CameraProperties = telmeren.Ikelo.Hardware.CameraProperties.DefaultBacklight;
                }
            }
            else
            {
                CameraProperties = telmeren.Ikelo.Hardware.CameraProperties.DefaultBacklight;
            }
        }

        protected override void ParseInnerXml_v2(System.Xml.Linq.XDocument xDoc)
        {
            // Delegates every field to the v1 parse, then reads Cameras/CameraProperties with the
            // same fallback on absence or failure.
            ParseInnerXml_v1(xDoc);

            var e = xDoc.Root.Element("Cameras");
            e = e.Element("CameraProperties");
            if (e != null)
            {
                try
                {
                    CameraProperties = telmeren.Ikelo.Hardware.CameraProperties.ParseFromXml(e);
                }
                catch
                {
                    CameraProperties = telmeren.Ikelo.Hardware.CameraProperties.DefaultBacklight;
                }
            }
            else
            {
                CameraProperties = telmeren.Ikelo.Hardware.CameraProperties.DefaultBacklight;
            }
        }

		protected override void SaveInnerXml(System.Xml.Linq.XDocument xDoc)
		{
            base.SaveInnerXml(xDoc);

            System.Xml.Linq.XElement data;
            if (LightFader != null)
            {
                // The old LightFader element is removed before the new one is added, so repeated
                // saves keep exactly one.
                data = xDoc.Root.Element("LightFader");
                if (data != null)
                    data.Remove();
                xDoc.Root.Add(LightFader.SaveToXml());
            }
            UpdateElement(xDoc.Root.Element("Cameras"), CameraProperties.SaveToXml());
			// Written with the current culture's ToString, mirroring the double.Parse calls on
			// load.
			UpdateElement(xDoc.Root, "FaderDefaultValue", FaderDefaultValue.ToString());
            UpdateElement(xDoc.Root, "ThresholdMedianFactor", ThreshloldMedianFactor.ToString());
		}

		#endregion

	}

	#endregion


	#region Settings

	public class Settings : telmeren.Ikelo.Settings
	{
		/// <summary>
		/// Creates the shared instance on first access. The cast throws InvalidCastException if
		/// defaultInstance already holds a base Settings that is not this subclass.
		/// </summary>
		public static new Settings Default
		{
			get
			{
				if (defaultInstance == null)
					defaultInstance = new Settings();
				return (Settings)defaultInstance;
			}
		}

		public Settings() : base()
		{
			MeasurementType = MeasurementTypes.PostureBacklight;
		}

		/// <summary>
		/// Data and error folders are per user under My Documents, and the settings folder is
		/// machine-wide. CreateDirectory does nothing for an existing folder, so repeat calls are
		/// harmless.
		/// </summary>
		protected override void CreateDefaultFolders()
		{
			DataFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "norbevik", "Ikelo.Backlight", "Data");
			ErrorFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "norbevik", "Ikelo.Backlight", "Error");
			SettingsFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "norbevik", "Ikelo.Backlight");

			System.IO.Directory.CreateDirectory(DataFolder);
			System.IO.Directory.CreateDirectory(ErrorFolder);
			System.IO.Directory.CreateDirectory(SettingsFolder);
		}
	}

	#endregion

}
