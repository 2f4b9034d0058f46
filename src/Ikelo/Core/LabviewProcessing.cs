using telmeren.Ikelo.Data;

namespace telmeren.Ikelo.Core
{
	/// <summary>
	/// Computes a measurement's body dimensions through the LabVIEW analysis: from the
	/// front-left edge image with a backlight, else from the front-left photo.
	/// </summary>
	public class LabviewProcessing
	{
		protected Measurement measurement;
		protected bool backlight;

		public LabviewProcessing(Measurement m)
		{
			measurement = m;
		}

		public virtual Measurement Apply()
		{
			var image = backlight ? measurement.ImageFrontLeftEdge : measurement.ImageFrontLeft;
			measurement.BodyDimensions.Length = telmeren.Labview.LabviewAnalysis.BodyLength(image);
			return measurement;
		}
	}
}
