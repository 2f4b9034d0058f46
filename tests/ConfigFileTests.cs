using System.IO;
using System.Xml.Linq;
using telmeren.Ikelo.Backlight;
using telmeren.Ikelo.Core;
using Xunit;

public class ConfigFileTests
{
	const string WeightScale = "<WeightScale><SerialNumber>320012345</SerialNumber></WeightScale>";
	const string Cameras = "<Cameras><CameraProperties><CameraLeft Device='2' /><CameraRight Device='3' /></CameraProperties></Cameras>";

	static string Values(ConfigFile c)
	{
		return string.Join("/", c.LightFader.SerialNumber, c.LightFader.Channel, c.MeasurementType, c.FaderDefaultValue,
			c.ThreshloldMedianFactor, c.CameraProperties.CameraLeft.Device, c.CameraProperties.CameraRight.Device);
	}

	[Theory]
	[InlineData("<config>" + WeightScale + "<FaderDefaultValue>2.5</FaderDefaultValue></config>", "320012345/0/PostureBacklight/2.5/1.15/0/1")]
	[InlineData("<config version='1'>" + WeightScale + "<LightFader Serial='320054321' Channel='1' /><ThresholdMedianFactor>1.3</ThresholdMedianFactor>" + Cameras + "</config>", "320054321/1/PostureBacklight/0/1.3/2/3")]
	[InlineData("<config version='2'>" + WeightScale + "<LightFader Serial='320054321' Channel='1' /><MeasurementType>PostureBacklight</MeasurementType><FaderDefaultValue>3.5</FaderDefaultValue><ThresholdMedianFactor>1.2</ThresholdMedianFactor>" + Cameras + "</config>", "320054321/1/PostureBacklight/3.5/1.2/2/3")]
	// fall-backs: absent elements, a malformed or absent CameraProperties
	[InlineData("<config version='2'>" + WeightScale + "<Cameras><CameraProperties><CameraLeft /></CameraProperties></Cameras></config>", "320012345/0/PostureBacklight/0/1.15/0/1")]
	[InlineData("<config version='2'>" + WeightScale + "<Cameras /></config>", "320012345/0/PostureBacklight/0/1.15/0/1")]
	public void EachVersionLoadsAndIsSavedAsVersion2(string xml, string expected)
	{
		string file = Path.GetTempFileName();
		try
		{
			File.WriteAllText(file, xml);
			Assert.Equal(expected, Values(new ConfigFile(file)));
			Assert.Equal("2", XDocument.Load(file).Root.Attribute("version").Value);
			Assert.Equal(expected, Values(new ConfigFile(file)));
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void DefaultSettingsAreOneBacklightInstanceWithItsFolders()
	{
		var settings = Settings.Default;
		Assert.Same(settings, telmeren.Ikelo.Settings.Default);
		Assert.Equal(MeasurementTypes.PostureBacklight, settings.MeasurementType);
		Assert.True(Directory.Exists(settings.DataFolder));
		Assert.True(Directory.Exists(settings.ErrorFolder));
		Assert.True(Directory.Exists(settings.SettingsFolder));
	}
}
