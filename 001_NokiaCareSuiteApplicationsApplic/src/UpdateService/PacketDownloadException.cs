/*
 * Declares a serializable exception that holds only a message and an optional inner exception,
 * with no state of its own.
 */
using System;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService
{
    [Serializable]
    public class PacketDownloadException : Exception
    {
        public PacketDownloadException() {
        }

        public PacketDownloadException(string message) : base(message) {
        }

        public PacketDownloadException(string message, Exception inner) : base(message, inner) {
        }

        /// <summary>
        /// Deserialization calls this constructor, and the base class restores all state because
        /// the class adds no fields.
        /// </summary>
        private PacketDownloadException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) {
        }
    }
}
