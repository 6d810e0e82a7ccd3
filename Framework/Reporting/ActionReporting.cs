namespace Nokia.CareSuite.Reporting.ActionReporting
{
    /// <summary>
    /// Reports the actions done on products.
    /// </summary>
    public interface IActionReporting
    {
    }

    /// <summary>
    /// Reports the actions done on products.
    /// </summary>
    public class ActionReporting : IActionReporting
    {
    }
}
