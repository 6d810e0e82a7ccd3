namespace Nokia.CareSuite.PlugIns.FiRe
{
    using System;
    using Nokia.CareSuite.FiRe;
    using Nokia.CareSuite.FiRe.FiReIntegration;

    /// <summary>
    /// The file repository (FiRe) as the plug-ins use it.
    /// </summary>
    public class FiRe
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FiRe"/> class.
        /// </summary>
        /// <param name="fiReManager">How the server is reached.</param>
        /// <param name="fiReConverter">Converts the repository's objects.</param>
        public FiRe(IFiReManager fiReManager, FiReConverter fiReConverter)
        {
            if (fiReManager == null)
            {
                throw new ArgumentNullException("fiReManager");
            }

            this.FiReManager = fiReManager;
        }

        /// <summary>
        /// Gets how the server is reached.
        /// </summary>
        public IFiReManager FiReManager { get; private set; }
    }
}
