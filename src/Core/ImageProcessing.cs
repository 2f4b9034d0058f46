using AForge.Imaging;
using AForge.Imaging.Filters;
using telmeren.Ikelo.Data;
using NLog;
using System;
using System.Drawing;
using System.IO;

namespace telmeren.Ikelo.Backlight.Core
{
	public class ImageProcessing
	{
		private static double thresholdMedianFactor = 1.3;

		public double ThresholdMedianFactor
		{
			get
			{
				return thresholdMedianFactor;
			}
			set
			{
				thresholdMedianFactor = value;
			}
		}

		Measurement m;
		private Bitmap mMask;

		private static NLog.Logger nLogger = NLog.LogManager.GetCurrentClassLogger();

		public ImageProcessing(Bitmap mask) : base()
		{
			mMask = mask;
		}

		public ImageProcessing() : base()
		{}

		public ImageProcessing(Measurement measurement) : this()
		{
			m = measurement;

			//<remarks/ date="16.07.2015">
			//.Por algun motivo el filtro que funcionaba bien con el resto de las camaras en levemente modificada
			//.este umbral. No se detecto en que cambiaba, pero no es importante porque la relacion entre el umbral
			//.y la de mantener funcionitando el feature extraction.
			//</remarks>
			if (measurement.ImageFrontLeft.Size == new System.Drawing.Size(480, 640))
			{
				thresholdMedianFactor = 1.15;
			}
			//<remarks/ date="5.9.2016">
			//.Camara gruenberg
			//</remarks>
			if (measurement.ImageFrontLeft.Size == new System.Drawing.Size(600, 800))
			{
				thresholdMedianFactor = 1.3;
			}
		}

		public Measurement Apply()
		{
			nLogger.Trace("Image Processing - Left Front");
			m.ImageFrontLeftEdge = ProcessImage(m.ImageFrontLeft, m.CameraLeftMask);
			nLogger.Trace("Image Processing - Right Front");
			m.ImageFrontRightEdge = ProcessImage(m.ImageFrontRight, m.CameraRightMask);
			nLogger.Trace("Image Processing - Left Side");
			m.ImageSideLeftEdge = ProcessImage(m.ImageSideLeft, m.CameraLeftMask);

			return m;
		}

		public static Bitmap ProcessImage(Bitmap img, Bitmap mask)
		{
			//<remarks/ date="03.06.2013">
			//.Extrae canal del azul
			//</remarks>
			nLogger.Trace("Image Processinging - extract blue channel");
			img = new YCbCrExtractChannel(YCbCr.CbIndex).Apply(img);

			if (img.Size == new System.Drawing.Size(480, 640))
			{
				thresholdMedianFactor = 1.15;
			}
			if (img.Size == new System.Drawing.Size(600, 800))
			{
				thresholdMedianFactor = 1.3;
			}

			//<remarks/ date="03.06.2013">
			//.Binariza imagen
			//</remarks>
			var imgStats = new ImageStatistics(img);
			byte thresholdValue = (byte)(imgStats.GrayWithoutBlack.Median * thresholdMedianFactor);

			nLogger.Trace("Image Processinging - threshold | " + thresholdValue.ToString());
			Threshold tr = new Threshold(thresholdValue);
			img = tr.Apply(img);

			//<remarks/ date="03.06.2013">
			//.Invierte colores
			//</remarks>
			nLogger.Trace("Image Processinging - invert");
			Invert invertFilter = new Invert();
			img = invertFilter.Apply(img);

			//<remarks/ date="03.06.2013">
			//.Erosion (elimina el ruido en general)
			//</remarks>
			nLogger.Trace("Image Processinging - erosion");
			Erosion eroFilter = new Erosion();
			img = eroFilter.Apply(img);
			img = eroFilter.Apply(img);

			//<remarks/ date="03.06.2013">
			//.Sustracion (descarta el logo que estaba en el banco)
			//</remarks>
			nLogger.Trace("Image Processinging - mask substract");
			Subtract filterSubtract = new Subtract(Grayscale.CommonAlgorithms.BT709.Apply(mask));
			img = filterSubtract.Apply(img);

			GrayscaleToRGB filterRGB = new GrayscaleToRGB();

			Bitmap bitsTemp = filterRGB.Apply(img);
			bitsTemp = Grayscale.CommonAlgorithms.BT709.Apply(bitsTemp);

			//<remarks/ date="03.06.2013">
			//.Elimina blubs que no son la persona (esto elimina el ruido)
			//</remarks>
			ExtractBiggestBlob extractBlobF = new ExtractBiggestBlob();

			nLogger.Trace("Image Processinging - blob detection");
			Bitmap bitsBlob = null;
			try
			{
				bitsBlob = extractBlobF.Apply(bitsTemp);
			}
			catch (Exception e)
			{
				nLogger.Error(e, "Error extracting blob");
				throw new ImageProcessingException("Error processing image", e);
			}
			Bitmap bitsTemp1 = new Bitmap(img.Width, img.Height);

			if (bitsBlob != null)
				using (Graphics g = Graphics.FromImage(bitsTemp1))
					g.DrawImage(bitsBlob, extractBlobF.BlobPosition.X, extractBlobF.BlobPosition.Y);

			//<remarks/ date="03.06.2013">
			//.Dilata la imagen para tal vez mejorar la eficacia de la deteccion de bordes
			//</remarks>
			nLogger.Trace("Image Processinging - dilatation");
			Bitmap bitsDilatation = Grayscale.CommonAlgorithms.BT709.Apply(bitsTemp1);
			Dilatation dilaFilter = new Dilatation();
			bitsDilatation = dilaFilter.Apply(bitsDilatation);
			bitsDilatation = dilaFilter.Apply(bitsDilatation);
			bitsDilatation = dilaFilter.Apply(bitsDilatation);
			bitsDilatation = dilaFilter.Apply(bitsDilatation);

			//<remarks/ date="03.06.2013">
			//.Deteccion de bordes
			//</remarks>
			nLogger.Trace("Image Processinging - edge detection");
			
            DifferenceEdgeDetector filterDifferenceEdgeDetector = new DifferenceEdgeDetector();
			img = filterDifferenceEdgeDetector.Apply(bitsDilatation);

            return img;
		}
	}

	#region Exceptions

	public class UnderExposedException : Exception
	{
		public UnderExposedException() : base() { }
	}

	public class OverExposedException : Exception
	{
		public OverExposedException() : base() { }
	}

	public class MaskNotFoundException : System.IO.FileNotFoundException
	{
		public MaskNotFoundException() : base() { }
	}

	public class ImageProcessingException : Exception
	{
		public ImageProcessingException() : base() { }

		public ImageProcessingException(string message, Exception ex)
			: base(message, ex)
		{ }
	}

	#endregion
}
