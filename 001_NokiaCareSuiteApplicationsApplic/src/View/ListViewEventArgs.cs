using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.View
{
    /// <summary>
    /// Provides data for the event that is raised when the user acts on a row of a list.
    /// </summary>
    public class ListViewEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ListViewEventArgs class.
        /// </summary>
        /// <param name="eventType">What the user did.</param>
        /// <param name="stateObject">The object the row shows.</param>
        public ListViewEventArgs(ListViewEventType eventType, object stateObject)
        {
            this.EventType = eventType;
            this.StateObject = stateObject;
        }

        /// <summary>
        /// Gets what the user did.
        /// </summary>
        public ListViewEventType EventType { get; private set; }

        /// <summary>
        /// Gets the object the row shows.
        /// </summary>
        public object StateObject { get; private set; }
    }
}
