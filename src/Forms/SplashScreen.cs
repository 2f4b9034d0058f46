/*
 * Shows the base splash screen with this project's splash image as its logo.
 */
using System.Windows.Forms;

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
