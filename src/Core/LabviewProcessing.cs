/*
 * Runs the base processing with the backlight flag set, then restores the body length captured at
 * construction unless that length was zero.
 */
using telmeren.Ikelo.Data;
using telmeren.IO;

namespace telmeren.Ikelo.Backlight.Core
{
	public class LabviewProcessing : telmeren.Ikelo.Core.LabviewProcessing
	{
		double Length;
		public LabviewProcessing (Measurement m) : base(m)
		{
			this.backlight = true;
			Length = m.BodyDimensions.Length;
		}

		public override Measurement Apply ()
		{
			var m = base.Apply ();
			if (Length != 0)
				m.BodyDimensions.Length = Length;
			return m;
		}
	}

}
