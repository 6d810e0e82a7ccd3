// Stand-in for the outside file-repository library (Nokia.FiRe.Repository): the list of server
// configurations read from a server-configuration XML file.
namespace Nokia.FiRe.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Xml.Linq;

    /// <summary>
    /// The server configurations of a file shaped
    /// <c>&lt;configuration&gt;&lt;user_groups default="name"&gt;&lt;user_group name=".."
    /// authentication_required="true|false" authentication_method="None|Basic"
    /// authentication_url=".." repository_url=".." service_break_notification_url=".." /&gt;...</c>.
    /// </summary>
    public class ServerConfigurations : ReadOnlyCollection<ServerConfiguration>
    {
        public ServerConfigurations()
            : base(new List<ServerConfiguration>())
        {
        }

        /// <summary>
        /// Replaces the list with the configurations of the file.
        /// </summary>
        public void LoadFromFile(string path)
        {
            XDocument document = XDocument.Load(path);
            Items.Clear();
            foreach (XElement userGroup in document.Root.Elements("user_groups").Elements())
            {
                string method = (string)userGroup.Attribute("authentication_method");
                Items.Add(new ServerConfiguration
                {
                    Name = (string)userGroup.Attribute("name"),
                    AuthenticationRequired = (bool?)userGroup.Attribute("authentication_required") ?? false,
                    AuthenticationMethod = method == null ? AuthenticationMethod.None : (AuthenticationMethod)Enum.Parse(typeof(AuthenticationMethod), method),
                    AuthenticationUrl = (string)userGroup.Attribute("authentication_url") ?? string.Empty,
                    RepositoryUrl = (string)userGroup.Attribute("repository_url") ?? string.Empty,
                    ServiceBreakNotificationUrl = (string)userGroup.Attribute("service_break_notification_url") ?? string.Empty
                });
            }
        }
    }
}
