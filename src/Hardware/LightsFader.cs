/*
 * Drives a light level through one analog output of a LabJack U3. On and Off send 5 or 0, SetValue
 * clamps to that range, and Fade ramps between the two in 0.1 steps with a sleep after each.
 * SaveToXml and ParseXml round-trip the serial number and channel, which are all that is needed to
 * rebuild the device.
 */
using NLog;
using System;
using System.Linq;
using telmeren.Ikelo.Core;
using telmeren.Hardware.DAQ;
using System.Xml.Linq;
using System.Threading;

namespace telmeren.Ikelo.Backlight.Hardware
{
	public class LightsFader
	{
		private static NLog.Logger nLogger = NLog.LogManager.GetCurrentClassLogger();

		private LabjackU3 daq { get; set; }
		public int Channel { get; set; }

		public string SerialNumber
		{
			get
			{
                if (daq == null)
                    return "-1";
				return daq.SerialNumber.ToString();
			}
			set
			{
				int serialNumber = Int32.Parse(value);
                // Setting the serial replaces the device object, and a non-numeric string throws
                // FormatException before the old device is replaced.
                daq = new LabjackU3(serialNumber);
			}
		}

		public bool IsConnected
		{
			get
			{
                if (daq == null)
                    return false;
				return daq.IsConnected;
			}
		}

		public LightsFader(int serialNumber, int AnalogOut)
		{
			daq = new LabjackU3(serialNumber);
			this.Channel = AnalogOut;
		}

		public void Fade(FadeType type)
		{
			nLogger.Debug(ToString() + " - {0}", type.ToString().ToUpper());
			Fade(type, 5000);
		}

		public void Fade(FadeType type, Int32 interval)
		{
			// About 50 steps of 0.1 span 0 to 5, so each step waits interval/50 ms. The default
			// 5000 ms gives 100 ms per step, and the calling thread is blocked for the whole fade.
			int step = interval / 50;
            if (type == FadeType.FadeIn)
            {
                for (float j = 0; j <= 5.0; j = j + 0.1f)
                {

                    daq.SetAnalogOutput(Channel, j);
                    System.Threading.Thread.Sleep(step);
                }
            }
            else
            {
                // Because 0.1f is not exact, the accumulated values drift slightly, so the end
                // points 5 and 0 may not be hit exactly.
                for (float j = 5.0f; j >= 0; j = j - 0.1f)
                {

                    daq.SetAnalogOutput(Channel, j);
                    System.Threading.Thread.Sleep(step);
                }
            }
		}

		public void Off()
		{
			// Unlike SetValue and Fade, On and Off log a warning and swallow device errors instead
			// of throwing.
			try
            {
                nLogger.Debug(ToString() + " - SWITCH OFF");
				daq.SetAnalogOutput(Channel, 0);
			}
			catch (Exception e)
			{
				nLogger.Warn(e, "could not set lights off");
			}
		}

		public void On()
		{
			try
            {
                nLogger.Debug(ToString() + " - SWITCH ON");
                daq.SetAnalogOutput(Channel, 5);
			}
			catch (Exception e)
			{
				nLogger.Warn(e, "could not set lights on");
			}
		}

		public void SetValue(double value)
		{
			nLogger.Debug(ToString() + " - SET VALUE {0}", value.ToString("F1"));
			// Clamps to 0 through 5, e.g. 7.2 is sent as 5 and -1 as 0.
			daq.SetAnalogOutput(Channel, Math.Max(0,Math.Min(value,5))); 
		}

        public override string ToString()
        {
            return string.Format("Fader [Serial {0}, Ch {1}]", daq.SerialNumber, Channel);
        }

		public enum FadeType
		{
			FadeIn = 0,
			FadeOut = 1
		}

		public XElement SaveToXml()
		{
			return new XElement("LightFader",
				new XAttribute("Serial", daq.SerialNumber),
				new XAttribute("Channel", Channel.ToString()));
		}

		public static LightsFader ParseXml(XElement x)
		{
			int s = Int32.Parse(x.Attribute("Serial").Value);
			int c = Int32.Parse(x.Attribute("Channel").Value);

			return new LightsFader(s, c);
		}
	}
}
