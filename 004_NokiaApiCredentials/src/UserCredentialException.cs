using System;
using System.Runtime.Serialization;

namespace Nokia.Api.Credentials
{
    /// <summary>
    /// Represents an error occurred during client <see cref="UserCredential"/> operation.
    /// </summary>
    [Serializable]
    public class UserCredentialException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserCredentialException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        public UserCredentialException(string message) : base(message)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UserCredentialException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block.</param>
        public UserCredentialException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserCredentialException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo">SerializationInfo</see> that holds the serialized object data for the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext">StreamingContext</see> that contains contextual information about the source or destination.</param>
        private UserCredentialException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
