namespace Nokia.CareSuite.Connectivity
{
    /// <summary>
    /// Interface for class which tasks is to marshal COM components.
    /// </summary>
    internal interface IMarshalHelper
    {
        /// <summary>
        /// Check if the object is Com object
        /// </summary>
        /// <param name="o">Instance to check</param>
        /// <returns>True if the instance is COM object and False otherwise.</returns>
        bool IsComObject(object o);

        /// <summary>
        /// Release the com object
        /// </summary>
        /// <param name="o">Com object to release</param>
        /// <returns>The new reference count of the COM object.</returns>
        int ReleaseComObject(object o);
    }
}
