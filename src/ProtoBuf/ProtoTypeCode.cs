using System;

namespace ProtoBuf {

    /// <summary>
    /// Type codes of the values the serializer handles, including the
    /// more rarely used .NET-primitive types.
    /// </summary>
    internal enum ProtoTypeCode {
        /// <summary>
        /// Values 2 and 17 are unused. The values from 100 onward are library-specific types
        /// outside the basic primitives.
        /// </summary>
        Empty = 0,
        Unknown = 1,
        Boolean = 3,
        Char = 4,
        SByte = 5,
        Byte = 6,
        Int16 = 7,
        UInt16 = 8,
        Int32 = 9,
        UInt32 = 10,
        Int64 = 11,
        UInt64 = 12,
        Single = 13,
        Double = 14,
        Decimal = 15,
        DateTime = 16,
        String = 18,
        TimeSpan = 100,
        ByteArray = 101,
        Guid = 102,
        Uri = 103,
        Type = 104
    }

    /// <summary>
    /// Unit in which a time value is written.
    /// </summary>
    enum TimeSpanScale {
        /// <summary>
        /// MinMax marks values written as the minimum or maximum sentinel rather than a real span.
        /// </summary>
        Days = 0,
        Hours = 1,
        Minutes = 2,
        Seconds = 3,
        Milliseconds = 4,
        Ticks = 5,
        MinMax = 15
    }
}
