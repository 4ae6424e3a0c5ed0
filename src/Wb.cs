using System.Windows.Controls;

namespace GUICTLIB
{
    /// <summary>
    /// Creates the login browser and puts it into its placement target.
    /// </summary>
    public class Wb
    {
        public WebBrowser WebBrowser { get; private set; }

        public Wb(Border PlacementTarget)
        {
            this.WebBrowser = new WebBrowser();
            PlacementTarget.Child = this.WebBrowser;
        }
    }
}
