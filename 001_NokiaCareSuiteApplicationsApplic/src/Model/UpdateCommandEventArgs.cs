using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
    /// <summary>
    /// Provides data for the event that is raised when the user picks a command on a row.
    /// </summary>
    public class UpdateCommandEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the UpdateCommandEventArgs class.
        /// </summary>
        /// <param name="updateCommand">The command picked.</param>
        public UpdateCommandEventArgs(UpdateCommand updateCommand)
        {
            this.UpdateCommand = updateCommand;
        }

        /// <summary>
        /// Gets the command picked.
        /// </summary>
        public UpdateCommand UpdateCommand { get; private set; }
    }
}
