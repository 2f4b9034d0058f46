using System.Windows.Forms;
using telmeren.WinForms;

namespace telmeren.Ikelo.Backlight.Forms
{
    public sealed class SplashScreen : telmeren.Ikelo.Forms.SplashScreen
    {
        public SplashScreen() : base()
        {
            logo = Properties.Resources.splashscreen;
        }
    }
}
