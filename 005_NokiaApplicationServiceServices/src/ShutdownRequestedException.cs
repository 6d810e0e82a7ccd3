/*
 * Serializable exception type, with the standard constructor set, including the serialization
 * constructor needed to pass it across remoting boundaries. Start's retry loop catches it as a
 * sign to try activating again.
 */
using System;
using System.Runtime.Serialization;

namespace Nokia.ApplicationService.Services
{
    [Serializable()]
    public class ShutdownRequestedException : Exception
    {
        public ShutdownRequestedException(): base() 
        { 
        }

        public ShutdownRequestedException(String message): base(message)
        {
        }

        public ShutdownRequestedException(String message,Exception inner): base(message,inner) 
        { 
        }

        protected ShutdownRequestedException(SerializationInfo info, StreamingContext context) : base(info,context) 
        {
        }
    }
}
