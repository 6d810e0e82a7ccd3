/*
 * Declares a contract to initialize a service, query two endpoints, and load modules by type
 * designator.
 */
namespace Nokia.ApplicationService.Services
{
    /// <summary>
    /// Omsi Service interface
    /// </summary>
    public interface IOmsiService
    {
        void Initialize();
        string ModuleEndpoint();
        string ExtendedEndpoint();
        string[] LoadModule(string typeDesignator);
    }
}
