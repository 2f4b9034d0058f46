using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using telmeren.Ikelo.Backlight;
using telmeren.Ikelo.Backlight.Core;
using telmeren.Ikelo.Data;
using Xunit;

public class ProcessingTests
{
	// a station photo: near-black room, blue backlit panel, the bench's logo, a dark figure
	static readonly Rectangle Panel = new Rectangle(120, 40, 240, 560);
	static readonly Rectangle Logo = new Rectangle(300, 560, 40, 30);
	static readonly Rectangle Figure = new Rectangle(200, 150, 80, 410);

	static Bitmap Photo(bool figure)
	{
		var photo = new Bitmap(480, 640);
		using (var g = Graphics.FromImage(photo))
		{
			g.Clear(Color.FromArgb(6, 6, 6));
			g.FillRectangle(new SolidBrush(Color.FromArgb(40, 60, 250)), Panel);
			g.FillRectangle(new SolidBrush(Color.FromArgb(200, 30, 30)), Logo);
			if (figure)
				g.FillRectangle(new SolidBrush(Color.FromArgb(25, 22, 20)), Figure);
		}
		return photo;
	}

	// the camera's mask: white outside the panel and on the logo
	static Bitmap Mask()
	{
		var mask = new Bitmap(480, 640);
		using (var g = Graphics.FromImage(mask))
		{
			g.Clear(Color.White);
			g.FillRectangle(Brushes.Black, Panel);
			g.FillRectangle(Brushes.White, Logo);
		}
		return mask;
	}

	static Measurement Measurement(bool figure)
	{
		return new Measurement { ImageFrontLeft = Photo(figure), ImageFrontRight = Photo(figure), ImageSideLeft = Photo(figure), CameraLeftMask = Mask(), CameraRightMask = Mask() };
	}

	static List<Point> Lit(Bitmap image)
	{
		var lit = new List<Point>();
		for (int y = 0; y < image.Height; y++)
			for (int x = 0; x < image.Width; x++)
				if (image.GetPixel(x, y).R > 0)
					lit.Add(new Point(x, y));
		return lit;
	}

	[Fact]
	public void EdgesTraceTheFigureOnly()
	{
		var m = new ImageProcessing(Measurement(true)).Apply();

		foreach (var edges in new[] { m.ImageFrontLeftEdge, m.ImageFrontRightEdge, m.ImageSideLeftEdge })
		{
			var lit = Lit(edges);
			var outer = Rectangle.Inflate(Figure, 4, 4);
			var inner = Rectangle.Inflate(Figure, -4, -4);
			Assert.All(lit, p => Assert.True(outer.Contains(p) && !inner.Contains(p), p.ToString()));
			Assert.Contains(lit, p => p.Y == 350 && p.X < Figure.Left + 4);
			Assert.Contains(lit, p => p.Y == 350 && p.X > Figure.Right - 4);
			Assert.Contains(lit, p => p.X == 240 && p.Y < Figure.Top + 4);
			Assert.Contains(lit, p => p.X == 240 && p.Y > Figure.Bottom - 4);
		}
	}

	[Fact]
	public void WithoutAFigureTheMaskedLogoLeavesNoEdges()
	{
		Assert.Empty(Lit(ImageProcessing.ProcessImage(Photo(false), Mask())));
	}

	[Fact]
	public void LengthIsTheEdgeImagesHeightUnlessAlreadyHeld()
	{
		var edges = new Bitmap(480, 640);
		using (var g = Graphics.FromImage(edges))
		{
			g.Clear(Color.Black);
			g.DrawRectangle(Pens.White, 200, 100, 80, 399);
		}
		var m = new Measurement { ImageFrontLeftEdge = edges };
		Assert.Equal(400, new LabviewProcessing(m).Apply().BodyDimensions.Length);

		m.BodyDimensions.Length = 1780;
		Assert.Equal(1780, new LabviewProcessing(m).Apply().BodyDimensions.Length);
	}

	[Fact]
	public void StartProcessesAMeasurementFolderIntoTheDataFolder()
	{
		string name = "measurement-" + Guid.NewGuid().ToString("N");
		string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), name)).FullName;
		string data = Path.Combine(Settings.Default.DataFolder, name);
		try
		{
			foreach (string photo in new[] { "FrontLeft", "FrontRight", "SideLeft" })
				Photo(true).Save(Path.Combine(folder, photo + ".png"), ImageFormat.Png);
			Mask().Save(Path.Combine(folder, "MaskLeft.png"), ImageFormat.Png);
			Assert.Throws<MaskNotFoundException>(() => Program.Measure(folder, 0, 1.15));

			Mask().Save(Path.Combine(folder, "MaskRight.png"), ImageFormat.Png);
			var m = Program.Measure(folder, 0, 1.15);
			Assert.InRange(m.BodyDimensions.Length, Figure.Height, Figure.Height + 8);
			foreach (string edges in new[] { "FrontLeftEdge", "FrontRightEdge", "SideLeftEdge" })
				Assert.NotEmpty(Lit(new Bitmap(Path.Combine(data, edges + ".png"))));
		}
		finally
		{
			Directory.Delete(folder, true);
			if (Directory.Exists(data))
				Directory.Delete(data, true);
		}
	}
}
