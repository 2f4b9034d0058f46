using System;
using System.Xml.Linq;

namespace telmeren.Ikelo.Hardware
{
	/// <summary>
	/// The settings of the station's two cameras.
	/// </summary>
	public class CameraProperties
	{
		public CameraLeft CameraLeft { get; set; }
		public CameraRight CameraRight { get; set; }

		/// <summary>
		/// The backlight station's cameras: the first two camera devices.
		/// </summary>
		public static CameraProperties DefaultBacklight
		{
			get
			{
				return new CameraProperties
				{
					CameraLeft = new CameraLeft { Device = 0 },
					CameraRight = new CameraRight { Device = 1 }
				};
			}
		}

		/// <summary>
		/// Reads the element that SaveToXml writes; throws on a malformed one.
		/// </summary>
		public static CameraProperties ParseFromXml(XElement x)
		{
			return new CameraProperties
			{
				CameraLeft = new CameraLeft { Device = Int32.Parse(x.Element("CameraLeft").Attribute("Device").Value) },
				CameraRight = new CameraRight { Device = Int32.Parse(x.Element("CameraRight").Attribute("Device").Value) }
			};
		}

		public XElement SaveToXml()
		{
			return new XElement("CameraProperties",
				new XElement("CameraLeft", new XAttribute("Device", CameraLeft.Device)),
				new XElement("CameraRight", new XAttribute("Device", CameraRight.Device)));
		}
	}

	/// <summary>
	/// The left camera's setting: the index of its camera device.
	/// </summary>
	public class CameraLeft
	{
		public int Device { get; set; }
	}

	/// <summary>
	/// The right camera's setting: the index of its camera device.
	/// </summary>
	public class CameraRight
	{
		public int Device { get; set; }
	}
}
