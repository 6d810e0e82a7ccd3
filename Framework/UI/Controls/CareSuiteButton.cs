using System.Drawing;
using System.Windows.Forms;

namespace Nokia.CareSuite.UI.Controls
{
    /// <summary>
    /// The suite's push button.
    /// </summary>
    public class CareSuiteButton : Button
    {
        private bool imageDocked;

        /// <summary>
        /// Gets or sets a value indicating whether the image sits at the left edge of the button
        /// rather than in its middle.
        /// </summary>
        public bool ImageDocked
        {
            get
            {
                return imageDocked;
            }

            set
            {
                imageDocked = value;
                ImageAlign = value ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleCenter;
            }
        }
    }
}
