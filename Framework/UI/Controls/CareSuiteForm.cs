using System.Windows.Forms;

namespace Nokia.CareSuite.UI.Controls
{
    /// <summary>
    /// The base of the suite's windows.
    /// </summary>
    public class CareSuiteForm : Form
    {
    }
}
