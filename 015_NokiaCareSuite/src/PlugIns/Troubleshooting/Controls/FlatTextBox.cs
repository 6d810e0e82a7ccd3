/*
 * A TextBox that is double-buffered and fully repainted whenever it is resized.
 */
using System.Windows.Forms;

namespace Nokia.CareSuite.PlugIns.Troubleshooting.Controls
{
    public sealed class FlatTextBox : TextBox
    {
        public FlatTextBox()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }
    }
}
