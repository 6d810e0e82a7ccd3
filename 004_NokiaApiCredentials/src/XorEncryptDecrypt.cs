/*
 * Transforms a string by XOR-ing each character with a fixed key. Applying it twice restores the
 * input, which is why Decrypt simply calls Encrypt.
 */
using System;
using System.Text;

namespace Nokia.Api.Credentials
{
    public static class XorEncryptDecrypt
    {
        private const int EncryptionKey = 197348625;

        public static string Decrypt(string data)
        {
            return Encrypt(data);
        }

        public static string Encrypt(string data)
        {
            if (String.IsNullOrEmpty(data))
            {
                // Null and empty both become an empty string, so a null input comes back empty
                // rather than null.
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder(data);
            StringBuilder encData = new StringBuilder(data.Length);

            for (int index = 0; index < data.Length; index++)
            {
                char c = sb[index];
                c = (char)(c ^ EncryptionKey);
                encData.Append(c);
            }

            return encData.ToString();
        }
    }
}
