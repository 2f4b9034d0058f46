using System;
using System.Drawing;
using System.Windows.Forms;

namespace telmeren.Ikelo.Forms
{
	/// <summary>
	/// A borderless form in the middle of the screen that shows the edition's logo.
	/// </summary>
	public class SplashScreen : Form
	{
		protected Image logo;

		public SplashScreen()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
		}

		protected override void OnLoad(EventArgs e)
		{
			ClientSize = logo.Size;
			BackgroundImage = logo;
			base.OnLoad(e);
		}
	}
}
