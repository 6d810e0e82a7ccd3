namespace Nokia.CareSuite.DataPackages
{
    /// <summary>
    /// Access to the data packages stored on this computer.
    /// </summary>
    public interface ILocalDataPackageAccess
    {
    }

    /// <summary>
    /// Access to the data packages stored on this computer.
    /// </summary>
    public class LocalDataPackageAccess : ILocalDataPackageAccess
    {
    }
}
