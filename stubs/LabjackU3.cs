/*
 * Stand-in for the LabJack U3 data-acquisition device and its driver: no device is attached here.
 * It keeps the voltage set on each of the U3's two analog outputs (0 and 1), refuses any other
 * channel, and logs every voltage it puts out.
 */
using System;

namespace telmeren.Hardware.DAQ
{
	public class LabjackU3
	{
		private static NLog.Logger nLogger = NLog.LogManager.GetCurrentClassLogger();

		public int SerialNumber { get; private set; }
		public bool IsConnected { get { return true; } }
		public double[] AnalogOutputs { get; private set; }

		public LabjackU3(int serialNumber)
		{
			SerialNumber = serialNumber;
			AnalogOutputs = new double[2];
		}

		public void SetAnalogOutput(int channel, double volts)
		{
			if (channel < 0 || channel >= AnalogOutputs.Length)
				throw new ArgumentOutOfRangeException("channel", channel, "the U3 has analog outputs 0 and 1");
			AnalogOutputs[channel] = volts;
			nLogger.Info("U3 {0} DAC{1} = {2:F2} V", SerialNumber, channel, volts);
		}
	}
}
