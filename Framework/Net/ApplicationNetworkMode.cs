namespace Nokia.CareSuite.Net
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The kinds of proxy the proxy preferences can select.
    /// </summary>
    public enum ProxyType
    {
        /// <summary>
        /// No proxy.
        /// </summary>
        None,

        /// <summary>
        /// The system's proxy settings.
        /// </summary>
        System,

        /// <summary>
        /// A proxy given by address, port, user name and password.
        /// </summary>
        Manual,
    }

    /// <summary>
    /// Whether the application works online (with the servers) or offline.
    /// </summary>
    public interface IApplicationNetworkMode
    {
        /// <summary>
        /// Raised after the mode has changed.
        /// </summary>
        event EventHandler<ApplicationNetworkModeChangedEventArgs> CurrentModeChanged;

        /// <summary>
        /// Raised before the mode changes; a handler may cancel the change.
        /// </summary>
        event EventHandler<IsOnlineModeChangingEventArgs> IsOnlineModeChanging;

        /// <summary>
        /// Gets the current mode.
        /// </summary>
        /// <returns>The current mode.</returns>
        ApplicationNetworkModeInfo GetCurrentMode();

        /// <summary>
        /// Asks to go online or offline.
        /// </summary>
        /// <param name="onlineMode">True to go online.</param>
        void SetOnlineMode(bool onlineMode);
    }

    /// <summary>
    /// The network mode of the application; it starts offline.
    /// </summary>
    public class ApplicationNetworkMode : IApplicationNetworkMode
    {
        private readonly object syncRoot = new object();
        private bool isOnline;

        /// <inheritdoc />
        public event EventHandler<ApplicationNetworkModeChangedEventArgs> CurrentModeChanged;

        /// <inheritdoc />
        public event EventHandler<IsOnlineModeChangingEventArgs> IsOnlineModeChanging;

        /// <inheritdoc />
        public ApplicationNetworkModeInfo GetCurrentMode()
        {
            return new ApplicationNetworkModeInfo(this.isOnline);
        }

        /// <inheritdoc />
        public void SetOnlineMode(bool onlineMode)
        {
            lock (this.syncRoot)
            {
                if (this.isOnline == onlineMode)
                {
                    return;
                }

                IsOnlineModeChangingEventArgs changing = new IsOnlineModeChangingEventArgs(onlineMode);
                EventHandler<IsOnlineModeChangingEventArgs> changingHandler = this.IsOnlineModeChanging;
                if (changingHandler != null)
                {
                    changingHandler(this, changing);
                }

                if (changing.Cancel)
                {
                    return;
                }

                this.isOnline = onlineMode;
            }

            EventHandler<ApplicationNetworkModeChangedEventArgs> changedHandler = this.CurrentModeChanged;
            if (changedHandler != null)
            {
                changedHandler(this, new ApplicationNetworkModeChangedEventArgs());
            }
        }
    }

    /// <summary>
    /// A network mode.
    /// </summary>
    public class ApplicationNetworkModeInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationNetworkModeInfo"/> class.
        /// </summary>
        /// <param name="isOnline">True when online.</param>
        public ApplicationNetworkModeInfo(bool isOnline)
        {
            this.IsOnline = isOnline;
        }

        /// <summary>
        /// Gets a value indicating whether the application is online.
        /// </summary>
        public bool IsOnline { get; private set; }
    }

    /// <summary>
    /// Tells that the application has changed its network mode.
    /// </summary>
    public class ApplicationNetworkModeChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Carries the mode the application is about to change to; setting Cancel keeps the current one.
    /// </summary>
    public class IsOnlineModeChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsOnlineModeChangingEventArgs"/> class.
        /// </summary>
        /// <param name="onlineMode">True when going online.</param>
        public IsOnlineModeChangingEventArgs(bool onlineMode)
        {
            this.OnlineMode = onlineMode;
        }

        /// <summary>
        /// Gets a value indicating whether the application is going online.
        /// </summary>
        public bool OnlineMode { get; private set; }
    }
}
