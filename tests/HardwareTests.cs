using System.Reflection;
using System.Xml.Linq;
using telmeren.Hardware.DAQ;
using telmeren.Hardware.Webcam;
using telmeren.Ikelo.Backlight.Hardware;
using telmeren.Ikelo.Hardware;
using Xunit;

public class HardwareTests
{
	// the voltages that the fader's U3 puts out
	static double[] Outputs(LightsFader fader)
	{
		var daq = typeof(LightsFader).GetProperty("daq", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fader);
		return ((LabjackU3)daq).AnalogOutputs;
	}

	[Fact]
	public void FaderSwitchesFadesAndHoldsTheBacklight()
	{
		var fader = LightsFader.ParseXml(XElement.Parse("<LightFader Serial='320054321' Channel='1' />"));
		var volts = Outputs(fader);
		Assert.True(fader.IsConnected);
		Assert.Equal("320054321", fader.SerialNumber);

		fader.On();
		Assert.Equal(5, volts[1]);
		fader.Off();
		Assert.Equal(0, volts[1]);
		fader.Fade(LightsFader.FadeType.FadeIn, 50);
		Assert.InRange(volts[1], 4.85, 5);
		fader.Fade(LightsFader.FadeType.FadeOut, 50);
		Assert.InRange(volts[1], 0, 0.15);
		fader.SetValue(7);
		Assert.Equal(5, volts[1]);
		fader.SetValue(-1);
		Assert.Equal(0, volts[1]);
		fader.SetValue(2.5);
		Assert.Equal(2.5, volts[1]);
		Assert.Equal(0, volts[0]);

		var saved = fader.SaveToXml();
		Assert.Equal("320054321", saved.Attribute("Serial").Value);
		Assert.Equal("1", saved.Attribute("Channel").Value);
	}

	[Fact]
	public void FaderOnAChannelTheU3LacksDoesNotCrash()
	{
		var fader = new LightsFader(320054321, 2);
		fader.On();
		fader.Off();
		Assert.Equal(new double[] { 0, 0 }, Outputs(fader));
	}

	[Fact]
	public void CamerasAreResetThenSetToTheBacklightProfile()
	{
		var left = new VideoSourceControl(0);
		var right = new VideoSourceControl(1);
		foreach (var cam in new[] { left, right })
		{
			cam.VideoProcessingSettings.Contrast.PropertyMode = VideoProcessingSettings.Property.Mode.Manual;
			cam.VideoProcessingSettings.Contrast.Value = 99;
		}

		new telmeren.Ikelo.Backlight.Hardware.CameraInitialisation(left, right, new CameraLeft(), new CameraRight { Device = 1 }).ResetCameraSettings();

		foreach (var cam in new[] { left, right })
		{
			Assert.Equal("Exposure: Manual -9\r\nFocus: Manual 0\r\n", cam.CameraSettings.ToString());
			Assert.Equal("WhiteBalance: Manual 1000\r\nGain: Manual 50\r\nContrast: Auto 27\r\nSaturation: Auto 30\r\nBrightness: Auto 90\r\n",
				cam.VideoProcessingSettings.ToString());
		}
	}
}
