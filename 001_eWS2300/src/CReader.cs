/*
 * Loads binary weather-station record files into a DataTable. Each record is read as raw bytes,
 * pinned, and marshalled into a CRecord.record struct, which addRow converts and appends as one
 * row. read first parses a seven-field trailer at the end of the file to get the row count, then
 * reads that many records from the start. deserialize instead reads records until the stream ends,
 * reporting progress to a BackgroundWorker. Both methods return false on an exception thrown
 * inside their try block and close the file in a finally block.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Data;
using System.ComponentModel;

namespace eWS2300
{
    class CReader
    {
        public static bool read(string fileName, DataTable dataTable, out CRecord.info info)
        {
            // info is an out parameter, so every field is zeroed first to give it a value on each
            // return path.
            info.unknow1            = 0;
            info.rainfall1          = 0.0F;
            info.rainfall2          = 0.0F;
            info.unknow2            = 0;
            info.numOfRows          = 0;
            info.firstTimestamp     = 0;
            info.lastTimestamp      = 0;

            dataTable.Clear();
            // The file is opened outside the try, so a missing or locked file throws to the caller
            // instead of returning false.
            BinaryReader inFile = new BinaryReader(File.Open(fileName, FileMode.Open));
            
            try
            {
                // A file shorter than the trailer skips all parsing and returns true with an empty
                // table and zeroed info.
                if(inFile.BaseStream.Length >= CRecord.infoOffset)
                {
                    inFile.BaseStream.Seek(-CRecord.infoOffset, SeekOrigin.End);

                    info.unknow1            = inFile.ReadUInt32();
                    info.rainfall1          = inFile.ReadSingle();
                    info.rainfall2          = inFile.ReadSingle();
                    info.unknow2            = inFile.ReadUInt32();
                    info.numOfRows          = inFile.ReadUInt32();
                    info.firstTimestamp     = inFile.ReadUInt32();
                    info.lastTimestamp      = inFile.ReadUInt32();

                    // The bytes before the trailer must be a whole number of records, or the read
                    // fails.
                    if((inFile.BaseStream.Length - CRecord.infoOffset) % CRecord.recordOffset != 0)
                    {
                        throw new Exception();
                    }

                    inFile.BaseStream.Seek(0, SeekOrigin.Begin);
                    int size = Marshal.SizeOf(typeof(CRecord.record));

                    // The count comes from the trailer, not from the file length. If it exceeds
                    // the records present, a short read throws, but rows already added stay in the
                    // table.
                    for(UInt64 i = 0; i < info.numOfRows; i++)
                    {
                        byte[] bytes = inFile.ReadBytes(size);
                        if(bytes.Length < size)
                        {
                            throw new Exception();
                        }
                        // Pinning stops the array from moving while PtrToStructure copies from its
                        // address. The handle is freed even if that copy throws.
                        GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
                        try
                        {
                            CRecord.record record = (CRecord.record)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(CRecord.record));

                            addRow(record, dataTable);                      
                        }
                        finally
                        {
                            handle.Free();
                        }
                    }
                }
            }
            catch(Exception)
            {
                return false;
            }
            finally
            {
                inFile.Close();
            }

            return true;
        }

        public static void addRow(CRecord.record record, DataTable dataTable)
        {
            DateTime unixDT = new DateTime(1970, 1, 1, 0, 0, 0);
            // Shifts the 1900-based timestamp to the Unix epoch. For example, 2208988800 maps to
            // 1970-01-01 00:00, which ToLocalTime treats as UTC.
            unixDT = unixDT.AddSeconds(record.timestamp - 2208988800);

            DataRow r = dataTable.NewRow();                
            // Columns are set by index, so the table needs at least ten columns in this order.
            r[0]  = record.unknown;
            r[1]  = unixDT.ToLocalTime();
            r[2]  = record.absolute_pressure;
            // For example, 5 m/s becomes 18 km/h.
            r[3]  = record.wind_speed * 3.6F; // m/s -> km/h
            r[4]  = record.wind_direction;
            r[5]  = (float)Math.Round(record.absolute_rainfall,3);
            r[6]  = record.indoor_temperature;
            r[7]  = record.outdoor_temperature;
            r[8]  = record.indoor_humidity;
            r[9]  = record.outdoor_humidity;               
			
            dataTable.Rows.Add(r);
        }

        public static bool deserialize(string fileName, DataTable dataTable, BackgroundWorker bw)
        {
            BinaryReader inFile = new BinaryReader(File.Open(fileName, FileMode.Open));

            try
            {
                int size = Marshal.SizeOf(typeof(CRecord.record));
                long fileLength = inFile.BaseStream.Length;
                int i = 0;

                // The loop runs until no bytes remain; a short final record throws and returns
                // false.
                while(inFile.BaseStream.Position < fileLength)
                {
                    byte[] bytes = inFile.ReadBytes(size);
                    if(bytes.Length < size)
                    {
                        throw new Exception();
                    }
                    GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
                    try
                    {
                        CRecord.record record = (CRecord.record)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(CRecord.record));

                        addRow(record, dataTable);
                    }
                    finally
                    {
                        handle.Free();
                    }

                    // Progress and cancellation are checked only when i is 0, 500, 1000 and so on.
                    // At position 2500 of 10000 bytes, the percentage is 25.
                    if(i % 500 == 0)
                    {
                        int percentage = (int)((float)(100 * inFile.BaseStream.Position) / fileLength);

                        bw.ReportProgress(percentage);

                        // On cancel the method returns false, and rows added so far remain in the
                        // table.
                        if(bw.CancellationPending == true)
                        {
                            inFile.Close();
                            return false;
                        }
                    }
                    i++;
                }
            }
            catch(Exception)
            {
                return false;
            }
            finally
            {
                inFile.Close();
            }

            return true;
        }
    }
}
