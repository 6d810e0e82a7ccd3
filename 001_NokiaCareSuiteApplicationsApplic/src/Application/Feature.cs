using System.Drawing;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Application
{
    /// <summary>
    /// A feature of the main form that the user can select.
    /// </summary>
    public class Feature
    {
        /// <summary>
        /// Initializes a new instance of the Feature class.
        /// </summary>
        /// <param name="name">The name that identifies the feature.</param>
        /// <param name="text">The text shown to the user.</param>
        /// <param name="icon">The icon shown to the user.</param>
        public Feature(string name, string text, Image icon)
        {
            this.Name = name;
            this.Text = text;
            this.Icon = icon;
        }

        /// <summary>
        /// Gets the name that identifies the feature.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the text shown to the user.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Gets the icon shown to the user.
        /// </summary>
        public Image Icon { get; private set; }
    }
}
