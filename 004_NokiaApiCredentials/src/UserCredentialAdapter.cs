/*
 * Serializes one versioned credential and reads it back, choosing the layout from a version number
 * stored ahead of the fields. Every record starts with the unique id, the Int32 version and the
 * offline flag. An online record then adds the XOR-transformed user name and password, the
 * authentication method name, the AuthenticationRequired flag and four configuration strings,
 * while an offline record stops after the flag. Read dispatches on the version and rejects any
 * number it does not know.
 */
using System;
using System.IO;
using Nokia.FiRe.Repository;

namespace Nokia.Api.Credentials
{
    internal class UserCredentialAdapter : IBinarySerializable
    {
        /// <summary>
        /// Leaves both fields null for Read to fill.
        /// </summary>
        public UserCredentialAdapter()
        {
        }

        public UserCredentialAdapter(string uniqueId, UserCredential credentials)
        {
            if (uniqueId == null)
            {
                throw new ArgumentNullException("uniqueId");
            }

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            this.uniqueId = uniqueId;
            this.credentials = credentials;
        }

        public UserCredential UserCredential
        {
            get { return credentials; }
        }

        public void Write(BinaryWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.Write(uniqueId);
            // For example, an offline entry with id "a" is written as the string "a", the Int32 2
            // and the boolean true, and nothing else.
            writer.Write(credentials.Version);
            writer.Write(credentials.WorkOffline);
            if (credentials.WorkOffline == false)
            {
                // Encrypt maps a null or empty value to an empty string. The configuration strings
                // below must be non-null because BinaryWriter.Write(string) throws on null.
                string encryptedUserName = XorEncryptDecrypt.Encrypt(credentials.UserName);
                writer.Write(encryptedUserName);

                string encryptedPassword = XorEncryptDecrypt.Encrypt(credentials.Password);
                writer.Write(encryptedPassword);

                writer.Write(credentials.ServerConfiguration.AuthenticationMethod.ToString());
                writer.Write(credentials.ServerConfiguration.AuthenticationRequired);
                writer.Write(credentials.ServerConfiguration.AuthenticationUrl);
                writer.Write(credentials.ServerConfiguration.Name);
                writer.Write(credentials.ServerConfiguration.RepositoryUrl);
                writer.Write(credentials.ServerConfiguration.ServiceBreakNotificationUrl);
            }
        }

        public void Read(BinaryReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            uniqueId = reader.ReadString();

            int credentialVersion = reader.ReadInt32();
            
            switch (credentialVersion)
            {
                case UserCredential.Version2:
                    ReadVersion2(reader);
                    break;
                default:
                    // Any version other than 2 throws, which also ends the bag's Read loop and
                    // leaves the bag with the entries read before this one.
                    throw new UserCredentialException(
                        "Invalid version number of user credential class stored in memory.");
            }
        }

        /// <summary>
        /// Reads UserCredential stored in version 2 format.
        /// </summary>        
        private void ReadVersion2(BinaryReader reader)
        {
            bool workOffline = reader.ReadBoolean();

            // An offline record holds nothing after the flag, so reading stops here and the
            // parameterless constructor restores the offline defaults.
            if (workOffline)
            {
                credentials = new UserCredential();
                return;
            }

            string userName = reader.ReadString();
            userName = XorEncryptDecrypt.Decrypt(userName);

            string password = reader.ReadString();
            password = XorEncryptDecrypt.Decrypt(password);

            ServerConfiguration serverConfig = new ServerConfiguration();
            string authMethod = reader.ReadString();
            // Parses the name that ToString wrote, and a name unknown to AuthenticationMethod
            // throws ArgumentException.
            serverConfig.AuthenticationMethod = (AuthenticationMethod) Enum.Parse(typeof (AuthenticationMethod), authMethod);

            serverConfig.AuthenticationRequired = reader.ReadBoolean();
            serverConfig.AuthenticationUrl = reader.ReadString();
            serverConfig.Name = reader.ReadString();
            serverConfig.RepositoryUrl = reader.ReadString();
            serverConfig.ServiceBreakNotificationUrl = reader.ReadString();            

            // The online constructor sets WorkOffline to false and the version to 2, matching the
            // flag and version just read.
            credentials = new UserCredential(userName, password, serverConfig);
        }

        private UserCredential credentials;
        private string uniqueId;
    }
}
