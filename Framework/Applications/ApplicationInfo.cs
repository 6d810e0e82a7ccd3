namespace Nokia.CareSuite.Applications
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Describes an application: its display name, version and where its assembly lies.
    /// </summary>
    public interface IApplicationInfo
    {
        /// <summary>
        /// Gets the name the application is shown under.
        /// </summary>
        string ApplicationDisplayName { get; }

        /// <summary>
        /// Gets the version of the application assembly.
        /// </summary>
        Version ApplicationVersion { get; }

        /// <summary>
        /// Gets the full path of the application assembly file.
        /// </summary>
        string ApplicationAssemblyFilePath { get; }

        /// <summary>
        /// Gets the full path of the folder that holds the application assembly.
        /// </summary>
        string ApplicationAssemblyDirectoryPath { get; }
    }

    /// <summary>
    /// Describes an application from its assembly.
    /// </summary>
    public class ApplicationInfo : IApplicationInfo
    {
        private ApplicationInfo(Assembly assembly)
        {
            AssemblyTitleAttribute title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
            AssemblyName name = assembly.GetName();

            this.ApplicationDisplayName = title != null && !string.IsNullOrEmpty(title.Title) ? title.Title : name.Name;
            this.ApplicationVersion = name.Version;
            this.ApplicationAssemblyFilePath = Path.GetFullPath(assembly.Location);
            this.ApplicationAssemblyDirectoryPath = Path.GetDirectoryName(this.ApplicationAssemblyFilePath);
        }

        /// <inheritdoc />
        public string ApplicationDisplayName { get; private set; }

        /// <inheritdoc />
        public Version ApplicationVersion { get; private set; }

        /// <inheritdoc />
        public string ApplicationAssemblyFilePath { get; private set; }

        /// <inheritdoc />
        public string ApplicationAssemblyDirectoryPath { get; private set; }

        /// <summary>
        /// Describes the application whose assembly is given (usually the entry assembly).
        /// </summary>
        /// <param name="assembly">The application assembly.</param>
        /// <returns>The application information.</returns>
        public static ApplicationInfo FromAssembly(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            return new ApplicationInfo(assembly);
        }
    }
}
