namespace Nokia.CareSuite.Applications
{
    /// <summary>
    /// Starts an application; <see cref="Run"/> returns the exit code of the process.
    /// </summary>
    public abstract class Bootstrapper
    {
        public int Run()
        {
            return RunInternal();
        }

        protected abstract int RunInternal();
    }
}
