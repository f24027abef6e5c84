/*
 * Serializer options for number encoding, implicit field discovery, length prefixes and TimeSpan
 * units.
 */
namespace ProtoBuf
{
    public enum DataFormat
    {
        Default = 0,
        ZigZag = 1,
        TwosComplement = 2,
        FixedSize = 3,
        Group = 4,
    }

    public enum ImplicitFields
    {
        None = 0,
        AllPublic = 1,
        AllFields = 2,
    }

    public enum PrefixStyle
    {
        None = 0,
        Base128 = 1,
        Fixed32 = 2,
        Fixed32BigEndian = 3,
    }

    internal enum TimeSpanScale
    {
        Days = 0,
        Hours = 1,
        Minutes = 2,
        Seconds = 3,
        Milliseconds = 4,
        Ticks = 5,
        /// <summary>
        /// Stands apart at 15, after the unit scales 0 to 5.
        /// </summary>
        MinMax = 15,
    }
}
