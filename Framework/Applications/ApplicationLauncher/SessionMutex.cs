namespace Nokia.CareSuite.Applications.ApplicationLauncher.Application
{
  using System;
  using System.Threading;
  using Nokia.CareSuite.Diagnostics;

  /// <summary>
  /// This class provides creation of named mutexes.
  /// </summary>
  public class SessionMutex : IDisposable
  {
    private readonly Mutex singleInstanceMutex;

    /// <summary>
    /// Initializes a new instance of the SessionMutex class.
    /// </summary>
    /// <param name="mutexName">The name of mutex to create.</param>
    public SessionMutex(string mutexName)
    {
      Tracer<SessionMutex>.WriteInformation("Mutex name is '{0}'.", mutexName);

      singleInstanceMutex = new Mutex(false, mutexName);
      bool createdNew = false;

      try
      {
        // Waits up to two seconds. Created is true only if this instance owns the mutex, so a copy
        // already holding it makes Created false.
        createdNew = singleInstanceMutex.WaitOne(System.TimeSpan.FromSeconds(2), false);
        Tracer<SessionMutex>.WriteInformation(createdNew ? "Mutex aquired." : "Mutex not aquired.");
      }
      catch (AbandonedMutexException)
      {
        // The previous owner exited without releasing the mutex. Ownership still passes to this
        // thread, so it counts as acquired.
        Tracer<SessionMutex>.WriteInformation("Abandoned mutex aquired.");
        createdNew = true;
      }

      Created = createdNew;
    }

    /// <summary>
    /// Gets a value indicating whether a mutex has been created.
    /// </summary>
    public bool Created { get; private set; }

    /// <summary>
    /// This method implements "Dispose" and frees used resources.
    /// </summary>
    public void Dispose()
    {
      // ReleaseMutex throws when the mutex is not owned, so release only after acquiring it. Call
      // this on the thread that acquired it.
      if (Created)
      {
        singleInstanceMutex.ReleaseMutex();
        Tracer<SessionMutex>.WriteInformation("Mutex released.");
      }

      singleInstanceMutex.Close();
    }
  }
}
