/*
 * Stand-in for the camera driver: no camera is attached here. A VideoSourceControl holds the
 * settings of one camera device; each property has a mode and a value, Reset() puts every
 * property back to automatic mode and its default value, and ToString() lists them.
 */
using System.Text;

namespace telmeren.Hardware.Webcam
{
	public class VideoSourceControl
	{
		public int Device { get; private set; }
		public CameraSettings CameraSettings { get; private set; }
		public VideoProcessingSettings VideoProcessingSettings { get; private set; }

		public VideoSourceControl(int device)
		{
			Device = device;
			CameraSettings = new CameraSettings();
			VideoProcessingSettings = new VideoProcessingSettings();
		}
	}

	public abstract class PropertySettings
	{
		public class Property
		{
			public enum Mode { Auto, Manual }

			public string Name { get; private set; }
			public int DefaultValue { get; private set; }
			public Mode PropertyMode { get; set; }
			public int Value { get; set; }

			public Property(string name, int defaultValue)
			{
				Name = name;
				DefaultValue = defaultValue;
				Value = defaultValue;
			}

			public override string ToString()
			{
				return string.Format("{0}: {1} {2}", Name, PropertyMode, Value);
			}
		}

		protected abstract Property[] Properties { get; }

		public void Reset()
		{
			foreach (var p in Properties)
			{
				p.PropertyMode = Property.Mode.Auto;
				p.Value = p.DefaultValue;
			}
		}

		public override string ToString()
		{
			var text = new StringBuilder();
			foreach (var p in Properties)
				text.Append(p).Append("\r\n");
			return text.ToString();
		}
	}

	public class CameraSettings : PropertySettings
	{
		public Property Exposure { get; } = new Property("Exposure", -5);
		public Property Focus { get; } = new Property("Focus", 0);

		protected override Property[] Properties { get { return new[] { Exposure, Focus }; } }
	}

	public class VideoProcessingSettings : PropertySettings
	{
		public Property WhiteBalance { get; } = new Property("WhiteBalance", 4000);
		public Property Gain { get; } = new Property("Gain", 0);
		public Property Contrast { get; } = new Property("Contrast", 32);
		public Property Saturation { get; } = new Property("Saturation", 64);
		public Property Brightness { get; } = new Property("Brightness", 128);

		protected override Property[] Properties { get { return new[] { WhiteBalance, Gain, Contrast, Saturation, Brightness }; } }
	}
}
