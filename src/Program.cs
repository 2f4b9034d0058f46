using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using telmeren.Hardware.Webcam;
using telmeren.Ikelo.Backlight.Core;
using telmeren.Ikelo.Data;

namespace telmeren.Ikelo.Backlight
{
	public static class Program
	{
		private static NLog.Logger nLogger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Starts the station: settings, config, lights and cameras; then processes the
		/// measurement folder given as first argument (with the body length as second, if any).
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			var splash = new Forms.SplashScreen();
			splash.Show();
			Application.DoEvents();

			var config = new ConfigFile(Path.Combine(Settings.Default.SettingsFolder, "config.xml"));

			if (!config.LightFader.IsConnected)
				nLogger.Warn(config.LightFader + " is not connected");
			config.LightFader.SetValue(config.FaderDefaultValue);

			var cameras = config.CameraProperties;
			new Hardware.CameraInitialisation(new VideoSourceControl(cameras.CameraLeft.Device), new VideoSourceControl(cameras.CameraRight.Device),
				cameras.CameraLeft, cameras.CameraRight).ResetCameraSettings();

			try
			{
				if (args.Length > 0)
					Measure(args[0], args.Length > 1 ? double.Parse(args[1]) : 0, config.ThreshloldMedianFactor);
			}
			catch (MaskNotFoundException e)
			{
				nLogger.Error(e, "camera mask missing in " + args[0]);
			}
			finally
			{
				config.LightFader.Off();
				splash.Close();
			}
		}

		/// <summary>
		/// Processes the photos of a measurement folder and saves its edge images in the data
		/// folder; a measurement that fails goes to the error folder. Returns null then.
		/// </summary>
		public static Measurement Measure(string folder, double length, double thresholdMedianFactor)
		{
			string name = new DirectoryInfo(folder).Name;
			var m = new Measurement
			{
				ImageFrontLeft = new Bitmap(Path.Combine(folder, "FrontLeft.png")),
				ImageFrontRight = new Bitmap(Path.Combine(folder, "FrontRight.png")),
				ImageSideLeft = new Bitmap(Path.Combine(folder, "SideLeft.png")),
				CameraLeftMask = Mask(folder, "MaskLeft.png"),
				CameraRightMask = Mask(folder, "MaskRight.png")
			};
			m.BodyDimensions.Length = length;

			try
			{
				m = new ImageProcessing(m) { ThresholdMedianFactor = thresholdMedianFactor }.Apply();
			}
			catch (ImageProcessingException e)
			{
				nLogger.Error(e, "measurement " + name + " failed");
				string error = Directory.CreateDirectory(Path.Combine(Settings.Default.ErrorFolder, name)).FullName;
				foreach (string photo in Directory.GetFiles(folder, "*.png"))
					File.Copy(photo, Path.Combine(error, Path.GetFileName(photo)), true);
				return null;
			}
			m = new Core.LabviewProcessing(m).Apply();

			string data = Directory.CreateDirectory(Path.Combine(Settings.Default.DataFolder, name)).FullName;
			m.ImageFrontLeftEdge.Save(Path.Combine(data, "FrontLeftEdge.png"), ImageFormat.Png);
			m.ImageFrontRightEdge.Save(Path.Combine(data, "FrontRightEdge.png"), ImageFormat.Png);
			m.ImageSideLeftEdge.Save(Path.Combine(data, "SideLeftEdge.png"), ImageFormat.Png);
			Console.WriteLine("Body length of " + name + ": " + m.BodyDimensions.Length);
			return m;
		}

		private static Bitmap Mask(string folder, string file)
		{
			string path = Path.Combine(folder, file);
			if (!File.Exists(path))
				throw new MaskNotFoundException();
			return new Bitmap(path);
		}
	}
}
