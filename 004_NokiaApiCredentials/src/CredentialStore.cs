/*
 * Shares credentials with other processes through two named shared memory areas: one holds the
 * versioned bag, which can mark a user as offline, and the other holds the legacy bag. Each change
 * goes to this instance's bag first, and then the whole bag overwrites its area. Only the
 * versioned bag is ever refreshed from its area, and the legacy bag is only ever written. Dispose
 * releases both areas, and the finalizer does the same if Dispose is never called.
 */
using System;

namespace Nokia.Api.Credentials
{
    public class CredentialStore : ICredentialStore
    {
        /// <summary>
        /// Each name selects its own memory mapped area, so the legacy and versioned layouts never
        /// overwrite each other.
        /// </summary>
        private const string UniqueId = "9A763EEE-97A9-4FB8-965E-91E2A602F4BD";
        private const string UniqueIdVersioned = "9A763EEE-97A9-4FB8-965E-91E2A602F4BD_versioned";
        
        private Legacy.CredentialBag credentialBag;
        private SharedMemory<Legacy.CredentialBag> sharedMemory;
        
        private CredentialBag credentialVersionedBag;
        private SharedMemory<CredentialBag> sharedMemoryVersioned;

        public CredentialStore()
        {
            credentialBag = new Legacy.CredentialBag();
            sharedMemory = new SharedMemory<Legacy.CredentialBag>(UniqueId);
            
            credentialVersionedBag = new CredentialBag();
            sharedMemoryVersioned = new SharedMemory<CredentialBag>(UniqueIdVersioned);
        }

        /// <summary>
        /// Destructor of the credential store class 
        /// </summary>
        ~CredentialStore()
        {
            Dispose(false);
        }

        /// <summary>
        /// Gets the credential store reader.
        /// </summary>
        /// <returns><see cref="ICredentialStoreReader"/></returns>
        public static ICredentialStoreReader GetCredentialStoreReader()
        {
            // Returns a full store typed as the reader interface, so the caller can read and
            // invalidate but cannot call WriteCredentials.
            return new CredentialStore();
        }

        /// <summary>
        /// Receives UniqueId, its associated set of credentials and writes the same to the shared memory.
        /// </summary>
        /// <param name="uniqueId">Unique identifier associated with the credential.</param>
        /// <param name="credential">Detail of the user, server configuration and password associated with the credential.</param>
        public void WriteCredentials(string uniqueId, UserCredential credential)
        {
            // A null credential throws ArgumentNullException here, before the WorkOffline check
            // below would use it.
            credentialVersionedBag.WriteCredentials(uniqueId, credential);
            sharedMemoryVersioned.WriteObject(credentialVersionedBag);

            // Offline credentials go only to the versioned area. The legacy record has no offline
            // flag and reads ServerConfiguration fields, which an offline credential leaves null.
            if(credential.WorkOffline)
                return;

            Legacy.UserCredential oldCredential = new Legacy.UserCredential(
                credential.UserName,
                credential.Password,
                credential.ServerConfiguration);

            credentialBag.WriteCredentials(uniqueId, oldCredential);
            sharedMemory.WriteObject(credentialBag);
        }

        /// <summary>
        /// Returns the credential associated with respective unique Id.
        /// </summary>
        /// <param name="uniqueId">Unique identifier associated with the credential.</param>
        /// <returns><see cref="UserCredential"/> of the connection.</returns>
        public UserCredential ReadCredentials(string uniqueId)
        {
            if (credentialVersionedBag != null)
            {
                // The previous bag is emptied and replaced by one read fresh from shared memory,
                // so the result and later writes reflect what other processes stored. An id
                // missing there gives null.
                credentialVersionedBag.Clear();
                credentialVersionedBag = null;
            }

            credentialVersionedBag = sharedMemoryVersioned.ReadObject();
            return credentialVersionedBag.ReadCredentials(uniqueId);
        }

        /// <summary>
        /// Invalidates the credentials.
        /// It will remove the credential with the unique id from the shared memory
        /// </summary>
        /// <param name="uniqueId">unique id of the credential.</param>
        public void InvalidateCredentials(string uniqueId)
        {
            // Both areas are rewritten even when the id was absent, and the legacy area gets this
            // instance's legacy bag as it stands.
            credentialVersionedBag.InvalidateCredentials(uniqueId);
            sharedMemoryVersioned.WriteObject(credentialVersionedBag);

            credentialBag.InvalidateCredentials(uniqueId);
            sharedMemory.WriteObject(credentialBag);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the shared memory
        /// </summary>
        /// <param name="disposing">Boolean flag</param>
        private void Dispose(bool disposing)
        {
            if (sharedMemoryVersioned != null)
            {
                sharedMemoryVersioned.Dispose();
                // Setting the fields to null after disposal makes a second Dispose do nothing.
                sharedMemoryVersioned = null;
            }

            if (sharedMemory != null)
            {
                sharedMemory.Dispose();
                sharedMemory = null;
            }

            // Only the explicit Dispose suppresses finalization, because when this runs from the
            // finalizer, finalization is already under way.
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
        }

    }
}
