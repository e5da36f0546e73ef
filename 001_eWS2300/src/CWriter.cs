using System;
using System.Windows.Forms;
using System.IO;

namespace eWS2300 {
    class CWriter {
        //Implementation from inverse engineering of given decoding
        //functions didn't work. Here C# BinaryWriter-class comes into 
        //operation.
        public static bool write (string fileName, System.Data.DataTable dataTable, ref CRecord.info info) {

            UInt32 firstTimestamp = 0;
            UInt32 lastTimestamp = 0;
            bool initialByteBlock;

            initialByteBlock = true;

            BinaryWriter file = new BinaryWriter(File.Open(fileName, FileMode.Create));
                
            try {
                //dataTable-row by dataTable-row
                for (int ndx = 0; ndx < dataTable.Rows.Count; ndx++) {
                    //save station record data
                    file.Write((UInt32)dataTable.Rows[ndx][0]);        //idx
                    //Unix-timestamp to Win8-SYSTEMTIME
                    TimeSpan ts = ((DateTime)dataTable.Rows[ndx][1]).ToUniversalTime() - new DateTime(1970, 1, 1);
                    // Seconds since 1970 (UTC) plus the constant 0x83aa7e80, truncated to UInt32.
                    // For example, 0 seconds is stored as 0x83aa7e80, and a result at or above
                    // 2^32 does not fit.
                    file.Write((UInt32)(ts.TotalSeconds + 0x83aa7e80));
                    //save records first and last timestamp to separate
                    //variable for ws-2000 file to have it also available
                    if (initialByteBlock)
                        {
                        // This is encoded exactly as in the record so the trailer matches the
                        // first record.
                        firstTimestamp = (UInt32)(ts.TotalSeconds + 0x83aa7e80);
                        initialByteBlock = false;
                        }
                    //track las Unix-timestamp even after .dat-end is reached.
                    lastTimestamp = (UInt32)(ts.TotalSeconds + 0x83aa7e80);
                    file.Write((float)dataTable.Rows[ndx][2]);         //tempIn
                    // The table holds wind speed in km/h and the file stores m/s. For example, 36
                    // km/h is written as 10.
                    file.Write((float)dataTable.Rows[ndx][3] / 3.6f);  //windSpeedLst [m/s]
                    file.Write((UInt32)dataTable.Rows[ndx][4]); //windDir
                    file.Write((float)dataTable.Rows[ndx][5]);  //rainfall2
                    file.Write((float)dataTable.Rows[ndx][6]);  //tempOut
                    file.Write((float)dataTable.Rows[ndx][7]);  //humOut
                    // The unboxing casts require the cells to hold exactly these types (UInt32,
                    // float, UInt16). Any other type throws InvalidCastException, which the
                    // IOException catch does not handle.
                    file.Write((UInt16)dataTable.Rows[ndx][8]); //press1
                    file.Write((UInt16)dataTable.Rows[ndx][9]); //press2
                }

                //save additional station station configuration data
                //calculate rainfall1 for last element of table
                if (dataTable.Rows.Count > 0) {
                    // The trailer's rainfall1 is the last row's cumulative rainfall2 minus
                    // info.rainfall2. For example, 125.5 - 100.0 gives 25.5.
                    float rainfall1 = (float)dataTable.Rows[(dataTable.Rows.Count - 1)][5] - info.rainfall2;
                    file.Write(info.unknow1);
                    file.Write(rainfall1);
                    file.Write(info.rainfall2);
                    file.Write(info.unknow2);
                    // The trailer is written only when there is at least one row, so an empty
                    // table produces an empty file. The count and the first/last timestamps
                    // describe all rows written.
                    file.Write((UInt32)dataTable.Rows.Count);
                    file.Write(firstTimestamp);
                    // This updates the caller's info with the file's first/last timestamps.
                    info.firstTimestamp = firstTimestamp;
                    file.Write(lastTimestamp);
                    info.lastTimestamp = lastTimestamp;
                }
            } catch (IOException) {
                // The file is already truncated by FileMode.Create, so a failure can leave a
                // partial file.
                return false;
            } finally {
                file.Close();
            }
            return true;
        }

        /// <summary>
        /// Writes only rows whose map entry is true, with the same record layout and no trailer.
        /// map must be at least as long as the row count.
        /// </summary>
        public static bool serialize(string fileName, System.Data.DataTable dataTable, bool[] map) {

            BinaryWriter file = new BinaryWriter(File.Open(fileName, FileMode.Create));

            try {
                //dataTable-row by dataTable-row
                for (int ndx = 0; ndx < dataTable.Rows.Count; ndx++) {

                    //map[ndx] = FALSE sorted out
                    if (!map[ndx])
                        continue;

                    //save station record data
                    file.Write((UInt32)dataTable.Rows[ndx][0]);        //idx
                    //Unix-timestamp to Win8-SYSTEMTIME
                    TimeSpan ts = ((DateTime)dataTable.Rows[ndx][1]).ToUniversalTime() - new DateTime(1970, 1, 1);
                    file.Write((UInt32)(ts.TotalSeconds + 0x83aa7e80));
                    file.Write((float)dataTable.Rows[ndx][2]);         //tempIn
                    file.Write((float)dataTable.Rows[ndx][3] / 3.6f);  //windSpeedLst [m/s]
                    file.Write((UInt32)dataTable.Rows[ndx][4]); //windDir
                    file.Write((float)dataTable.Rows[ndx][5]);  //rainfall2
                    file.Write((float)dataTable.Rows[ndx][6]);  //tempOut
                    file.Write((float)dataTable.Rows[ndx][7]);  //humOut
                    file.Write((UInt16)dataTable.Rows[ndx][8]); //press1
                    file.Write((UInt16)dataTable.Rows[ndx][9]); //press2
                }
            } catch (IOException) {
                return false;
            } finally {
                file.Close();
            }
            return true;
        }
        //constructor
        public CWriter() { }
    }
}
