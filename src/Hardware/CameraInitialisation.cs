/*
 * Gives both cameras the same fixed manual profile, the left camera first and then the right. For
 * each camera it resets the camera and video-processing settings and then writes the profile
 * values. The class keeps no state of its own: camLeft, camRight and nLogger come from the base
 * class, and this type only overrides the reset step. Once both cameras are set, it waits, logs
 * the settings they then report, and waits again before returning.
 */
using System.Threading;
using telmeren.Hardware.Webcam;
using telmeren.Ikelo.Hardware;

namespace telmeren.Ikelo.Backlight.Hardware
{
    public class CameraInitialisation : Ikelo.Hardware.CameraInitialisation
    {
        /// <summary>
        /// Adds nothing to construction; all four arguments go straight to the base constructor.
        /// </summary>
        public CameraInitialisation (telmeren.Hardware.Webcam.VideoSourceControl camLeft, telmeren.Hardware.Webcam.VideoSourceControl camRight, telmeren.Ikelo.Hardware.CameraLeft settingLeft, telmeren.Ikelo.Hardware.CameraRight settingsRight) : base(camLeft, camRight, settingLeft, settingsRight)
        {
        }

        public override void ResetCameraSettings()
        {
            nLogger.Info("CAMERA camLeft");
            nLogger.Info("Resetting camera settings");
            // Both settings groups are reset before any value is written, so a property not
            // assigned below keeps whatever the reset leaves rather than an earlier setting.
            camLeft.CameraSettings.Reset();
            camLeft.VideoProcessingSettings.Reset();
            nLogger.Info("Setting camera settingsto DEFAULT");
            // Each controlled property is switched to Manual before its value is written.
            camLeft.CameraSettings.Exposure.PropertyMode = CameraSettings.Property.Mode.Manual;
            camLeft.CameraSettings.Exposure.Value = -9;
            camLeft.CameraSettings.Focus.PropertyMode = CameraSettings.Property.Mode.Manual;
            camLeft.CameraSettings.Focus.Value = 0;
            camLeft.VideoProcessingSettings.WhiteBalance.PropertyMode = VideoProcessingSettings.Property.Mode.Manual;
            camLeft.VideoProcessingSettings.WhiteBalance.Value = 1000 ;
            camLeft.VideoProcessingSettings.Gain.PropertyMode = VideoProcessingSettings.Property.Mode.Manual;
            camLeft.VideoProcessingSettings.Gain.Value = 50;
            // Contrast, saturation and brightness get values only; their modes stay as the reset
            // left them.
            camLeft.VideoProcessingSettings.Contrast.Value = 27;
            camLeft.VideoProcessingSettings.Saturation.Value = 30;
            camLeft.VideoProcessingSettings.Brightness.Value = 90;
            nLogger.Info("CAMERA camRight");
            nLogger.Info("Resetting camera settings");
            // The right camera repeats the left camera's sequence with identical values, so a
            // profile change must be made in both blocks to keep the cameras matched.
            camRight.CameraSettings.Reset();
            camRight.VideoProcessingSettings.Reset();
            nLogger.Info("Setting camera settingsto DEFAULT");
            camRight.CameraSettings.Exposure.PropertyMode = CameraSettings.Property.Mode.Manual;
            camRight.CameraSettings.Exposure.Value = -9;
            camRight.CameraSettings.Focus.PropertyMode = CameraSettings.Property.Mode.Manual;
            camRight.CameraSettings.Focus.Value = 0;
            camRight.VideoProcessingSettings.WhiteBalance.PropertyMode = VideoProcessingSettings.Property.Mode.Manual;
            camRight.VideoProcessingSettings.WhiteBalance.Value = 1000;
            camRight.VideoProcessingSettings.Gain.PropertyMode = VideoProcessingSettings.Property.Mode.Manual;
            camRight.VideoProcessingSettings.Gain.Value = 50;
            camRight.VideoProcessingSettings.Contrast.Value = 27;
            camRight.VideoProcessingSettings.Saturation.Value = 30;
            camRight.VideoProcessingSettings.Brightness.Value = 90;
            Thread.Sleep(1000); // gives the camera feedback a moment to update
            nLogger.Debug("Camera settings camLeft:\r\n" + camLeft.CameraSettings + camLeft.VideoProcessingSettings);
            nLogger.Debug("Camera settings camRight:\r\n" + camRight.CameraSettings + camRight.VideoProcessingSettings);
            // With this second pause the method returns about two seconds after the last setting
            // is written.
            Thread.Sleep(1000); // gives the camera feedback a moment to update
        }
    }
}
