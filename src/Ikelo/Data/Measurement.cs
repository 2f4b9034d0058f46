using System.Drawing;

namespace telmeren.Ikelo.Data
{
	/// <summary>
	/// One measurement: the photos and masks of the two cameras, their edge images and the
	/// body dimensions computed from them.
	/// </summary>
	public class Measurement
	{
		public Bitmap ImageFrontLeft { get; set; }
		public Bitmap ImageFrontRight { get; set; }
		public Bitmap ImageSideLeft { get; set; }
		public Bitmap CameraLeftMask { get; set; }
		public Bitmap CameraRightMask { get; set; }

		public Bitmap ImageFrontLeftEdge { get; set; }
		public Bitmap ImageFrontRightEdge { get; set; }
		public Bitmap ImageSideLeftEdge { get; set; }

		public BodyDimensions BodyDimensions { get; set; } = new BodyDimensions();
	}

	public class BodyDimensions
	{
		public double Length { get; set; }
	}
}
