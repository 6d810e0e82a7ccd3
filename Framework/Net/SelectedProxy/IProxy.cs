namespace Nokia.CareSuite.Net.SelectedProxy
{
    /// <summary>
    /// A proxy selection: <see cref="Proxies.None"/>, <see cref="Proxies.System"/> or a
    /// <see cref="ManualProxy"/>.
    /// </summary>
    public interface IProxy
    {
    }
}
