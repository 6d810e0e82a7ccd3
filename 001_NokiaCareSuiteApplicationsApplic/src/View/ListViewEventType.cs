using System.Windows.Forms;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.View
{
    /// <summary>
    /// Provides an enumeration for different Mouse Events.
    /// </summary>
    public enum ListViewEventType
    {
        /// <summary>
        /// Covers mouse, keyboard and focus events that the list forwards as one kind of event.
        /// </summary>
        MouseEnter,
        MouseLeave,
        DoubleClick,
        KeyDown,
        Enter,
    }
}
