/*
 * Checks CReader and CWriter directly on raw files, without a form. Records writes bare records
 * whose stamps step by one minute, whose direction cycles through 0..15 and whose rain equals the
 * index, so every row's values are known; Worker collects progress reports and allows
 * cancellation. The tests cover reading with progress and cancellation, writing a chosen subset,
 * reading whole files with a trailer, and unit and rounding conversions in both directions.
 */
namespace Corrector.Tests
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Linq;
    using eWS2300;
    using Xunit;

    /// <summary>
    /// The record reader and writer of 001_eWS2300.
    /// </summary>
    public class RecordTests
    {
        // The column types of Form1's table.
        static DataTable Table()
        {
            var table = new DataTable();
            foreach (Type type in new[] { typeof(uint), typeof(DateTime), typeof(float), typeof(float), typeof(uint), typeof(float), typeof(float), typeof(float), typeof(ushort), typeof(ushort) })
                table.Columns.Add(null, type);
            return table;
        }

        // count records without trailer, then extraBytes zero bytes.
        static string Records(int count, int extraBytes = 0)
        {
            string path = History.TempPath("records.bin");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                for (int i = 0; i < count; i++)
                    History.Record(w, History.Utc(1, 0, 0).AddMinutes(i), (uint)(i % 16), i);
                w.Write(new byte[extraBytes]);
            }
            return path;
        }

        static BackgroundWorker Worker(List<int> progress)
        {
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            worker.ProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);
            return worker;
        }

        [Fact]
        public void DeserializeReadsEveryRecordAndReportsProgressEvery500()
        {
            var progress = new List<int>();
            DataTable table = Table();
            // For 501 records two reports are expected, 0 then 100, and row 500 holds rain 500
            // because rain equals the index.
            Assert.True(CReader.deserialize(Records(501), table, Worker(progress)));
            Assert.Equal(501, table.Rows.Count);
            Assert.Equal(500f, table.Rows[500][5]);
            Assert.Equal(new[] { 0, 100 }, progress);
        }

        [Fact]
        public void DeserializeStopsOnCancellationAndOnAShortRecord()
        {
            BackgroundWorker worker = Worker(new List<int>());
            // Cancelling before the call sets CancellationPending; deserialize still reads one
            // row, then stops and returns false.
            worker.CancelAsync();
            DataTable table = Table();
            Assert.False(CReader.deserialize(Records(600), table, worker));
            Assert.Equal(1, table.Rows.Count);

            // Two records plus 10 extra bytes leave a short third record, and the read fails.
            Assert.False(CReader.deserialize(Records(2, 10), Table(), Worker(new List<int>())));
        }

        [Fact]
        public void SerializeWritesOnlyMappedRowsWithoutTrailer()
        {
            DataTable table = Table();
            CReader.deserialize(Records(3), table, Worker(new List<int>()));
            string path = History.TempPath("selected.bin");
            // The flags pick rows 0 and 2, so the file holds two 36-byte records with no trailer
            // and reads back as just those rows.
            Assert.True(CWriter.serialize(path, table, new[] { true, false, true }));
            Assert.Equal(2 * CRecord.recordOffset, new FileInfo(path).Length);

            DataTable back = Table();
            Assert.True(CReader.deserialize(path, back, Worker(new List<int>())));
            Assert.Equal(new[] { table.Rows[0].ItemArray, table.Rows[2].ItemArray }, back.Rows.Cast<DataRow>().Select(r => r.ItemArray));
        }

        [Fact]
        public void ReadTakesShortFilesAsEmptyAndRefusesBrokenOnes()
        {
            DataTable table = Table();
            CRecord.info info;
            // The sample file, six records followed by its trailer, reads successfully.
            Assert.True(CReader.read(History.Write(), table, out info));
            string tiny = History.TempPath("tiny.dat");
            File.WriteAllBytes(tiny, new byte[CRecord.infoOffset - 1]);
            // A file shorter than the 28-byte trailer reads as empty, with a row count of zero.
            Assert.True(CReader.read(tiny, table, out info));
            Assert.Equal(0, table.Rows.Count);
            Assert.Equal(0u, info.numOfRows);

            // One byte past whole records and trailer.
            Assert.False(CReader.read(Records(2, CRecord.infoOffset + 1), Table(), out info));
            // The trailer counts more rows than the file holds.
            Assert.False(CReader.read(History.Write(numOfRows: 7), Table(), out info));
        }

        [Fact]
        public void RecordValuesConvertBothWays()
        {
            string path = History.TempPath("one.bin");
            DateTime when = History.Utc(1, 10, 30);
            using (var w = new BinaryWriter(File.Create(path)))
                History.Record(w, when, 5, 1.23456f);
            DataTable table = Table();
            CReader.deserialize(path, table, Worker(new List<int>()));
            // Stamps come back as local time, a wind speed of 10 m/s becomes 36 (10 × 3.6), and
            // rain 1.23456 is rounded to 1.235.
            Assert.Equal(when.ToLocalTime(), table.Rows[0][1]);
            Assert.Equal(36f, table.Rows[0][3]);
            Assert.Equal(1.235f, table.Rows[0][5]);

            CWriter.serialize(path, table, new[] { true });
            byte[] bytes = File.ReadAllBytes(path);
            // Writing back restores the raw stamp at offset 4 and 10 m/s at offset 12, while the
            // rounded rain stays 1.235 at offset 20.
            Assert.Equal(History.Stamp(when), BitConverter.ToUInt32(bytes, 4));
            Assert.Equal(10f, BitConverter.ToSingle(bytes, 12));
            Assert.Equal(1.235f, BitConverter.ToSingle(bytes, 20));
        }
    }
}
