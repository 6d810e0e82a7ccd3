namespace Nokia.CareSuite.Applications.Troubleshooting
{
    /// <summary>
    /// The part of a view that shows whether work is running.
    /// </summary>
    public interface IEnviTestView
    {
        /// <summary>
        /// The second flag tells whether the copy to clipboard action is disabled along with the
        /// rest.
        /// </summary>
        void SetBusyState(bool busyState, bool includeCopyToClipBoard);
    }
}
