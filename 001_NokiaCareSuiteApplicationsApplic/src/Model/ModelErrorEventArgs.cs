namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
  using System;

  /// <summary>
  /// This class provides data for an event that is raised when an error occurs.
  /// </summary>
  public class ModelErrorEventArgs : EventArgs
  {
    private readonly string errorMessage;
    private readonly Exception error;

    /// <summary>
    /// Initializes a new instance of the ModelErrorEventArgs class.
    /// </summary>
    /// <param name="errorMessage">The error message.</param>
    /// <param name="error">The error.</param>
    public ModelErrorEventArgs(string errorMessage = null, Exception error = null)
    {
      // Both arguments are optional, so either property may be null. Handlers must check each one
      // before use.
      this.errorMessage = errorMessage;
      this.error = error;
    }

    /// <summary>
    /// Gets the description of an error.
    /// </summary>
    public string ErrorMessage
    {
      get
      {
        return this.errorMessage;
      }
    }

    /// <summary>
    /// Gets the exception of an error.
    /// </summary>
    public Exception Error
    {
      get
      {
        return this.error;
      }
    }
  }
}
