using System;
using System.Runtime.InteropServices;

namespace eWS2300
{
    class CRecord
    {
        // Size of the summary trailer at the end of a history file.
        public const int infoOffset = 28;
        // Size of one history record.
        public const int recordOffset = 36;

        // Summary trailer, in file order.
        public struct info
        {
            public UInt32 unknow1;
            public float rainfall1;
            public float rainfall2;
            public UInt32 unknow2;
            public UInt32 numOfRows;
            public UInt32 firstTimestamp;
            public UInt32 lastTimestamp;
        }

        // One history record as it lies in the file; filled by Marshal.PtrToStructure.
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct record
        {
            public UInt32 unknown;
            public UInt32 timestamp;            // seconds since 1900-01-01 (UTC)
            public float absolute_pressure;
            public float wind_speed;            // m/s
            public UInt32 wind_direction;
            public float absolute_rainfall;
            public float indoor_temperature;
            public float outdoor_temperature;
            public UInt16 indoor_humidity;
            public UInt16 outdoor_humidity;
        }
    }
}
