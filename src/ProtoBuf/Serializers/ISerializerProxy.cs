/*
 * Gives access to an IProtoSerializer held by the implementing object.
 */
namespace ProtoBuf.Serializers
{
    internal interface ISerializerProxy
    {
        IProtoSerializer Serializer { get; }
    }
}
