/*
 * Runs a borderless, topmost splash window on a separate background STA thread with its own
 * message loop. Start blocks until the window is shown, so later SetMessage and Close calls find
 * the form in place; those calls marshal their work onto the splash thread through the private
 * Invoke helper.
 */
namespace Nokia.CareSuite.PlugIns.SplashScreen
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Shows a splash window with a message on its own thread while the application starts.
    /// </summary>
    public class SplashScreenHelper
    {
        /// <summary>
        /// Signalled by the form's Shown handler in Run; Start waits on it.
        /// </summary>
        private readonly ManualResetEvent shown = new ManualResetEvent(false);
        private Form splashForm;
        private Label messageLabel;

        /// <summary>
        /// Opens the splash window and returns once it is shown.
        /// </summary>
        public void Start()
        {
            Thread thread = new Thread(this.Run) { IsBackground = true, Name = "Splash screen" };
            // Windows Forms needs a single-threaded apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            this.shown.WaitOne();
        }

        /// <summary>
        /// Shows a message in the splash window.
        /// </summary>
        /// <param name="message">The message.</param>
        public void SetMessage(string message)
        {
            this.Invoke(() => this.messageLabel.Text = message);
        }

        /// <summary>
        /// Closes the splash window.
        /// </summary>
        public void Close()
        {
            this.Invoke(() => this.splashForm.Close());
        }

        /// <summary>
        /// Runs the action on the splash thread and does nothing when the form does not exist yet
        /// or is disposed, so SetMessage or Close before Start or after closing are no-ops.
        /// </summary>
        private void Invoke(Action action)
        {
            Form form = this.splashForm;
            if (form != null && !form.IsDisposed)
            {
                // The form can close between the check and the call; the resulting disposed or
                // invalid-operation exceptions are ignored.
                try
                {
                    form.Invoke(action);
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        private void Run()
        {
            this.messageLabel = new Label { Dock = DockStyle.Bottom, Height = 32, TextAlign = ContentAlignment.MiddleCenter };
            Label titleLabel = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold),
                Text = Application.ProductName,
            };

            this.splashForm = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false,
                TopMost = true,
                ClientSize = new Size(400, 200),
                BackColor = Color.White,
            };
            this.splashForm.Controls.Add(titleLabel);
            this.splashForm.Controls.Add(this.messageLabel);
            this.splashForm.Shown += delegate { this.shown.Set(); };
            // Keeps this thread in the form's message loop until the form is closed.
            Application.Run(this.splashForm);
        }
    }
}
