/*
 * Lets a type write itself to a binary stream and rebuild itself from one.
 */
using System.IO;

namespace Nokia.Api.Credentials
{
    internal interface IBinarySerializable
    {
        void Write(BinaryWriter writer);
        void Read(BinaryReader reader);
    }
}
