/*
 * Checks that credentials written by a CredentialStore can be read back through a separate reader
 * from GetCredentialStoreReader, so values must outlive the object that wrote them. Each test uses
 * fresh GUIDs as ids, so entries from other tests or runs cannot collide. The tests also cover
 * invalidation, refusal of a credential too large for the shared memory, and the legacy
 * memory-mapped bag, which lists online credentials only.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using Nokia.Api.Credentials;
using Nokia.FiRe.Repository;
using Xunit;

namespace Tests
{
    public class CredentialStoreTests
    {
        /// <summary>
        /// Builds an online credential with Basic authentication and localhost URLs. Only the user
        /// name varies, which lets one test make it very large.
        /// </summary>
        private static UserCredential Online(string user)
        {
            return new UserCredential(user, "secret", new ServerConfiguration
            {
                Name = "Partners", AuthenticationRequired = true, AuthenticationMethod = AuthenticationMethod.Basic,
                AuthenticationUrl = "https://localhost/auth", RepositoryUrl = "https://localhost/repo", ServiceBreakNotificationUrl = ""
            });
        }

        [Fact]
        public void WrittenCredentialsReadBackThroughAnotherReader()
        {
            string online = Guid.NewGuid().ToString(), offline = Guid.NewGuid().ToString();
            using (CredentialStore store = new CredentialStore())
            using (ICredentialStoreReader reader = CredentialStore.GetCredentialStoreReader())
            {
                store.WriteCredentials(online, Online("anna"));
                // A default UserCredential reads back as working offline.
                store.WriteCredentials(offline, new UserCredential());

                UserCredential read = reader.ReadCredentials(online);
                Assert.Equal("anna", read.UserName);
                Assert.Equal("secret", read.Password);
                Assert.False(read.WorkOffline);
                Assert.Equal("Partners", read.ServerConfiguration.Name);
                Assert.Equal(AuthenticationMethod.Basic, read.ServerConfiguration.AuthenticationMethod);
                Assert.Equal("https://localhost/auth", read.ServerConfiguration.AuthenticationUrl);
                Assert.True(reader.ReadCredentials(offline).WorkOffline);
                // An id that was never written reads back as null.
                Assert.Null(reader.ReadCredentials(Guid.NewGuid().ToString()));
            }
        }

        [Fact]
        public void InvalidatedCredentialReadsBackAsNull()
        {
            string id = Guid.NewGuid().ToString();
            using (CredentialStore store = new CredentialStore())
            {
                store.WriteCredentials(id, Online("anna"));
                store.InvalidateCredentials(id);

                using (ICredentialStoreReader reader = CredentialStore.GetCredentialStoreReader())
                {
                    Assert.Null(reader.ReadCredentials(id));
                }
            }
        }

        [Fact]
        public void CredentialTooLargeForTheSharedMemoryLeavesTheStoredOnes()
        {
            string id = Guid.NewGuid().ToString();
            using (CredentialStore store = new CredentialStore())
            {
                store.WriteCredentials(id, Online("anna"));
                // A 5000-character user name makes the credential too large for the shared memory.
                // The write throws NotSupportedException, and the entry stored earlier must still
                // read back.
                Assert.Throws<NotSupportedException>(() => store.WriteCredentials(Guid.NewGuid().ToString(), Online(new string('x', 5000))));

                using (ICredentialStoreReader reader = CredentialStore.GetCredentialStoreReader())
                {
                    Assert.Equal("anna", reader.ReadCredentials(id).UserName);
                }
            }
        }

        [Fact]
        public void LegacyBagHoldsOnlyOnlineCredentials()
        {
            string online = Guid.NewGuid().ToString(), offline = Guid.NewGuid().ToString();
            using (CredentialStore store = new CredentialStore())
            {
                store.WriteCredentials(online, Online("anna"));
                store.WriteCredentials(offline, new UserCredential());

                // CreateOrOpen with the bag's fixed name attaches to the mapping the store has
                // already written.
                using (MemoryMappedFile legacy = MemoryMappedFile.CreateOrOpen("9A763EEE-97A9-4FB8-965E-91E2A602F4BD", 4096))
                using (BinaryReader reader = new BinaryReader(legacy.CreateViewStream()))
                {
                    // The bag begins with an Int32 count, followed by length-prefixed strings as
                    // BinaryWriter writes them. A count of 1 together with the online id shows
                    // that the offline entry was left out.
                    Assert.Equal(1, reader.ReadInt32());
                    Assert.Equal(online, reader.ReadString());
                }

                // The offline credential is still stored; it is only missing from the legacy bag.
                Assert.True(store.ReadCredentials(offline).WorkOffline);
            }
        }
    }
}
