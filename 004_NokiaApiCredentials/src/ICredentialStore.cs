using System;

namespace Nokia.Api.Credentials
{
    /// <summary>
    /// Provides methods to read and write user credential into shared memory.
    /// </summary>
    /// <remarks>This class allows interprocess communication and shared memory with in a same system. It provides method
    /// to establish a connection to shared memory using unique id and also writing the same to the shared memory so that
    /// other processes can read the same from the shared memory.
    /// </remarks>
    public interface ICredentialStore : ICredentialStoreReader
    {        
        /// <summary>
        /// Receives UniqueId, its associated set of credentials and writes the same to the shared memory.
        /// </summary>
        /// <param name="uniqueId">Unique identifier associated with the credential.</param>
        /// <param name="credential">Detail of the user, server configuration and password associated with the credential.</param>
        void WriteCredentials(string uniqueId, UserCredential credential);
    }

    /// <summary>
    /// Provides methods to read user credential from shared memory.
    /// </summary>
    public interface ICredentialStoreReader : IDisposable
    {
        /// <summary>
        /// Returns the credential associated with respective unique Id.
        /// </summary>
        /// <param name="uniqueId">Unique identifier associated with the credential.</param>
        /// <returns><see cref="UserCredential"/> of the connection.</returns>
        UserCredential ReadCredentials(string uniqueId);

        /// <summary>
        /// Invalidates the credentials.
        /// It will remove the credential with the unique id from the shared memory
        /// </summary>
        /// <param name="uniqueId">unique id of the credential.</param>            
        void InvalidateCredentials(string uniqueId);
    }
}
