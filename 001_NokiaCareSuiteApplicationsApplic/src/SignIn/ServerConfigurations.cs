/*
 * Wraps a repository list of server configurations, loading it from an XML file and choosing as
 * default the entry named by the default attribute of the /configuration/user_groups element.
 * LoadFromFile must be called before DefaultServerConfiguration is read, since it stays null until
 * then.
 */
namespace Nokia.CareSuite.Applications.ApplicationLauncher.SignIn
{
  #region Namespaces

  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Xml;
  using System.Xml.XPath;
  using FiRe.Repository;
  using Nokia.CareSuite.Applications.ApplicationLauncher.Application;

  #endregion

  internal class ServerConfigurations
  {
    private readonly FiRe.Repository.ServerConfigurations serverConfigurations;
    private readonly ISystemHelper systemHelper = new SystemHelper();

    internal ServerConfigurations(FiRe.Repository.ServerConfigurations serverConfigurations, ISystemHelper systemHelper)
    {
      this.serverConfigurations = serverConfigurations;
      this.systemHelper = systemHelper;
    }

    public ServerConfiguration DefaultServerConfiguration { get; private set; }

    public void LoadFromFile(string fileFullName)
    {
      serverConfigurations.LoadFromFile(fileFullName);
      string defaultServerConfigurationName = null;
      // With XmlResolver set to null, external references are not resolved while DTDs are parsed.
      var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
      XPathNodeIterator nodes = new XPathDocument(XmlReader.Create(systemHelper.CreateTextReader(fileFullName), readerSettings)).CreateNavigator().Select("/configuration/user_groups");
      nodes.MoveNext();
      if (nodes.Current != null)
      {
        // A missing attribute yields an empty string, which matches only an entry whose name is
        // empty.
        defaultServerConfigurationName = nodes.Current.GetAttribute("default", string.Empty);
      }

      var defaultServerConfiguration = serverConfigurations.FirstOrDefault(item => item.Name == defaultServerConfigurationName);
      // When no name matches, the first entry becomes the default; an empty list leaves it null.
      if (defaultServerConfiguration == null && serverConfigurations.Count > 0)
      {
        defaultServerConfiguration = serverConfigurations[0];
      }

      DefaultServerConfiguration = defaultServerConfiguration;
    }

    public ReadOnlyCollection<ServerConfiguration> GetServerConfigurations()
    {
      return serverConfigurations;
    }
  }
}
