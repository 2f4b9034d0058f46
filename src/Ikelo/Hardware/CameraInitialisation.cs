using telmeren.Hardware.Webcam;

namespace telmeren.Ikelo.Hardware
{
	/// <summary>
	/// Sets up the station's two cameras; an edition overrides ResetCameraSettings with its profile.
	/// </summary>
	public class CameraInitialisation
	{
		protected static NLog.Logger nLogger = NLog.LogManager.GetCurrentClassLogger();

		protected VideoSourceControl camLeft;
		protected VideoSourceControl camRight;

		public CameraInitialisation(VideoSourceControl camLeft, VideoSourceControl camRight, CameraLeft settingLeft, CameraRight settingRight)
		{
			this.camLeft = camLeft;
			this.camRight = camRight;
			nLogger.Info("Cameras: left device {0}, right device {1}", settingLeft.Device, settingRight.Device);
		}

		public virtual void ResetCameraSettings()
		{
			camLeft.CameraSettings.Reset();
			camLeft.VideoProcessingSettings.Reset();
			camRight.CameraSettings.Reset();
			camRight.VideoProcessingSettings.Reset();
		}
	}
}
