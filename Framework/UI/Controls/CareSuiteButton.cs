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
        /// Gets or sets a value indicating whether the image sits at the left edge with the text
        /// beside it, rather than under the text.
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
                TextImageRelation = value ? TextImageRelation.ImageBeforeText : TextImageRelation.Overlay;
            }
        }
    }
}
