/*
 * Stand-in for the LabVIEW analysis that computes the body dimensions: it is not available here.
 * It measures the length as the height in pixels of the silhouette, from the first to the last
 * row of the image that holds a non-black pixel.
 */
using System.Drawing;

namespace telmeren.Labview
{
	public static class LabviewAnalysis
	{
		public static double BodyLength(Bitmap image)
		{
			int first = -1, last = -1;
			for (int y = 0; y < image.Height; y++)
				for (int x = 0; x < image.Width; x++)
				{
					Color c = image.GetPixel(x, y);
					if (c.R + c.G + c.B > 0)
					{
						if (first < 0)
							first = y;
						last = y;
						break;
					}
				}
			return first < 0 ? 0 : last - first + 1;
		}
	}
}
