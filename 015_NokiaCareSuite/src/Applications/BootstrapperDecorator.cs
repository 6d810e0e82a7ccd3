namespace Nokia.CareSuite.Applications
{
    /// <summary>
    /// A bootstrapper that wraps another one; by default it runs the wrapped bootstrapper.
    /// </summary>
    public class BootstrapperDecorator : Bootstrapper
    {
        private readonly Bootstrapper bootstrapper;

        protected BootstrapperDecorator(Bootstrapper bootstrapper)
        {
            this.bootstrapper = bootstrapper;
        }

        protected override int RunInternal()
        {
            return bootstrapper.Run();
        }
    }
}
