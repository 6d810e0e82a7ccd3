namespace Nokia.CareSuite.FiRe.FiReIntegration
{
    /// <summary>
    /// Converts between the file repository's objects and the suite's.
    /// </summary>
    public class FiReConverter
    {
    }
}
