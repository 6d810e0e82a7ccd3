namespace Nokia.CareSuite.Applications.ApplicationLauncher.Application
{
  #region Namespaces

  using System;

  #endregion

  /// <summary>
  /// This class provides data for an event that is raised when a feature is selected.
  /// </summary>
  public class FeatureSelectedEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the FeatureSelectedEventArgs class.
    /// </summary>
    /// <param name="featureName">The name of the feature that is selected.</param>
    public FeatureSelectedEventArgs(string featureName)
    {
      // The name is stored as given, so handlers may receive null or an empty string.
      this.FeatureName = featureName;
    }

    /// <summary>
    /// Gets the name of the feature that is selected.
    /// </summary>
    public string FeatureName { get; private set; }
  }
}
