namespace Nokia.Marvin.Utilities
{
    using System;
    using System.IO;
    using ICSharpCode.SharpZipLib.Checksum;

    /// <summary>
    /// Calculates the CRC-32 of a file's content.
    /// </summary>
    public class FileCrc32
    {
        /// <summary>
        /// Gets the CRC-32 of the file's bytes.
        /// </summary>
        /// <param name="fileName">Path of the file.</param>
        /// <returns>The CRC-32 of the file content.</returns>
        public UInt32 GetCRC32(string fileName)
        {
            Crc32 crc = new Crc32();
            byte[] buffer = new byte[4096];
            using (FileStream fs = File.OpenRead(fileName))
            {
                int sourceBytes;
                while ((sourceBytes = fs.Read(buffer, 0, buffer.Length)) > 0)
                {
                    crc.Update(new ArraySegment<byte>(buffer, 0, sourceBytes));
                }
            }

            return (UInt32)crc.Value;
        }
    }
}
