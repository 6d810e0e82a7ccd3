using System.Drawing;
using System.Windows.Forms;

namespace Nokia.CareSuite.UI.Controls
{
    /// <summary>
    /// The strip at the bottom of a window that holds its buttons, set apart from the content by
    /// a line along its top edge.
    /// </summary>
    public class CareSuiteButtonPanel : Panel
    {
        public CareSuiteButtonPanel()
        {
            BackColor = SystemColors.Control;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, Width, 0);
        }
    }
}
