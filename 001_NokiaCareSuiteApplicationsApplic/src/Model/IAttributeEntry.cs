namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
    /// <summary>
    /// A key paired with its display text.
    /// </summary>
    public interface IAttributeEntry
    {
        /// <summary>
        /// Gets the Key of the Key Value pair.
        /// </summary>
        object Key { get; }

        /// <summary>
        /// Gets the Text of a Key Value pair.
        /// </summary>
        string Text { get;}
    }
}
