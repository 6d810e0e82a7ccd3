/*
 * Holds the legacy-format credentials keyed by unique id and serializes the whole set as an Int32
 * count, followed by each key string and that entry's legacy record. The layout matches the
 * versioned bag, but each record comes from the legacy adapter, which has no version number or
 * offline flag. A private lock guards the dictionary within one process, while SharedMemory's
 * mutex keeps processes apart.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Nokia.Api.Credentials.Legacy
{
    internal class CredentialBag : IBinarySerializable
    {
        public CredentialBag()
        {
            credentials = new Dictionary<string, UserCredentialAdapter>();
        }

        public void Write(BinaryWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            lock (lockMark)
            {
                writer.Write(credentials.Count);
                foreach (KeyValuePair<string, UserCredentialAdapter> credential in credentials)
                {
                    writer.Write(credential.Key);
                    credential.Value.Write(writer);
                }
            }
        }

        public void Read(BinaryReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            lock (lockMark)
            {
                // The count is read before Clear, so a stream too short to hold it throws while
                // the old entries are still in place.
                int credentialCount = reader.ReadInt32();

                credentials.Clear();
                for (int i = 0; i < credentialCount; i++)
                {
                    string key = reader.ReadString();
                    UserCredentialAdapter value = new UserCredentialAdapter();
                    value.Read(reader);
                    // A key repeated in the stream keeps the last record read, because assignment
                    // through the indexer overwrites instead of throwing.
                    credentials[key] = value;
                }
            }
        }

        public void WriteCredentials(string uniqueId, UserCredential credential)
        {
            if (uniqueId == null)
            {
                throw new ArgumentNullException("uniqueId");
            }

            if (credential == null)
            {
                throw new ArgumentNullException("credential");
            }

            UserCredentialAdapter wrapper = new UserCredentialAdapter(uniqueId, credential);

            lock (lockMark)
            {
                // Writing an id again replaces its earlier entry.
                credentials[uniqueId] = wrapper;
            }
        }

        public UserCredential ReadCredentials(string uniqueId)
        {
            if (uniqueId == null)
            {
                throw new ArgumentNullException("uniqueId");
            }

            lock (lockMark)
            {
                if (credentials.ContainsKey(uniqueId))
                {
                    // Returns the stored instance itself, and an unknown id falls through to null.
                    return credentials[uniqueId].UserCredential;
                }
            }

            return null;
        }

        public void InvalidateCredentials(string uniqueId)
        {
            lock (lockMark)
            {
                // Nothing happens for an unknown id, and a null id throws from the dictionary
                // lookup.
                if (credentials.ContainsKey(uniqueId))
                {
                    credentials.Remove(uniqueId);
                }
            }
        }

        public void Clear()
        {
            lock (lockMark)
            {
                credentials.Clear();
            }
        }

        private readonly Dictionary<string, UserCredentialAdapter> credentials;
        private readonly object lockMark = new object();
    }
}
