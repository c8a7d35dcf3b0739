/*
 * Checks KVS, a record keyed by strings and filled from JSON replies. The tests cover how it
 * stores numbers, how its getters read a value or fall back to a default, and how SetValue writes
 * text that does not depend on culture. They also cover how Utils.GetKVSReply picks the record out
 * of a reply. The last test covers ObservableCollectionEx's delayed notifications, which report
 * appends as Adds and any other batch as a single Reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using CommonCS;
using Newtonsoft.Json;
using Xunit;

namespace Tests.CommonCS
{
    public class KVSTests
    {
        [Fact]
        public void JsonObjectReadsIntoKvsWithNumbersAsInvariantStrings()
        {
            // Numbers in the JSON are kept as strings, so -3 and 512 are read back through GetInt.
            KVS kvs = JsonConvert.DeserializeObject<KVS>("{\"Error\":\"none\",\"ErrorCode\":-3,\"PayloadSize\":512,\"Scale\":1.5}");

            Assert.Equal("none", kvs.GetString("Error"));
            Assert.Equal(-3, kvs.GetInt("ErrorCode"));
            Assert.Equal(512, kvs.GetInt("PayloadSize"));
            // The stored text is 1.5, written with the invariant culture.
            Assert.Equal("1.5", kvs["Scale"]);
        }

        [Fact]
        public void MissingOrUnreadableValuesReadAsDefaults()
        {
            var kvs = new KVS { ["Text"] = "abc", ["Fraction"] = "1.5", ["Empty"] = "" };

            Assert.Null(kvs.GetString("Missing"));
            Assert.Equal(0, kvs.GetInt("Missing"));
            // GetInt gives 0 for text, a fraction or an empty string, just as it does for a
            // missing key.
            Assert.Equal(0, kvs.GetInt("Text"));
            Assert.Equal(0, kvs.GetInt("Fraction"));
            Assert.Equal(0, kvs.GetInt("Empty"));
        }
    
        [Fact]
        public void OutGettersTellWhetherTheValueIsThereAndReads()
        {
            var kvs = new KVS { ["Copies"] = "3", ["Text"] = "abc", ["Negative"] = "-1", ["Progress"] = "0.25", ["On"] = "True" };

            // The out overloads return whether the value was present and parsed; when they return
            // false, the out value is not checked here.
            Assert.True(kvs.GetUInt("Copies", out uint copies));
            Assert.Equal(3u, copies);
            Assert.False(kvs.GetUInt("Missing", out _));
            // -1 does not parse as an unsigned number, so it is reported as absent.
            Assert.False(kvs.GetUInt("Negative", out _));
            Assert.False(kvs.GetInt("Text", out _));
            Assert.True(kvs.GetDouble("Progress", out double progress));
            Assert.Equal(0.25, progress);
            Assert.False(kvs.GetDouble("Text", out _));
            Assert.True(kvs.GetBool("On", out bool on));
            Assert.True(on);
            Assert.False(kvs.GetBool("Text", out _));
            Assert.True(kvs.GetString("Text", out string text));
            Assert.Equal("abc", text);
            Assert.False(kvs.GetString("Missing", out _));
        }

        [Fact]
        public void BoolsReadFromNumbersAndWordsJobIdsFromHexPointsFromPairs()
        {
            var kvs = new KVS { ["One"] = "1", ["Zero"] = "0", ["Lower"] = "true", ["Id"] = "1A2B", ["Bad"] = "xyz",
                                ["Offset"] = "-2789,75", ["Pos"] = "10,20,30,40" };

            Assert.True(kvs.GetBool("One"));
            Assert.False(kvs.GetBool("Zero"));
            Assert.True(kvs.GetBool("Lower"));
            // GetHex reads the text as hexadecimal, so 1A2B gives 0x1A2B, and it gives 0 for text
            // that is not hex.
            Assert.Equal(0x1A2Bu, kvs.GetHex("Id"));
            Assert.Equal(0u, kvs.GetHex("Bad"));
            // A point is read from its first two comma-separated integers. -2789,75 gives (-2789,
            // 75), and for 10,20,30,40 the third and fourth values are ignored.
            Assert.Equal(new PointT<int>(-2789, 75), kvs.GetPointT("Offset"));
            Assert.Equal(new PointT<int>(10, 20), kvs.GetPointT("Pos"));
            // A missing key gives the point (0, 0).
            Assert.Equal(new PointT<int>(0, 0), kvs.GetPointT("Missing"));
        }

        [Fact]
        public void SetValueWritesInvariantNumbersEnumsAsNumbersAndPoints()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE a culture-sensitive write would give 1,5. The assertions expect 1.5, so
            // SetValue must format with the invariant culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var kvs = new KVS();
                kvs.SetValue("Tolerance", 1.5);
                // An enum is stored as its number, and Tuesday is 2.
                kvs.SetValue("Mode", DayOfWeek.Tuesday);
                kvs.SetValue("On", true);
                // The point is written as X,Y with no space.
                kvs.SetValue<int>("XY00", new PointT<int>(-1500, 2000));

                Assert.Equal("1.5", kvs["Tolerance"]);
                Assert.Equal("2", kvs["Mode"]);
                Assert.True(kvs.GetBool("On"));
                Assert.Equal("-1500,2000", kvs["XY00"]);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ReplyRecordIsTheFirstOfAnArrayOrTheObject()
        {
            // For an array the first record is returned; for an object, that object is returned.
            Assert.Equal("1A", Utils.GetKVSReply("[{\"Id\":\"1A\"},{\"Id\":\"2B\"}]")["Id"]);
            Assert.Equal(4, Utils.GetKVSReply("{\"access\":4}").GetInt("access"));
            Assert.Empty(Utils.GetKVSReply("[]"));
            // An empty array and text that is not JSON both give an empty record, while a null
            // reply gives null.
            Assert.Empty(Utils.GetKVSReply("<html>Not found</html>"));
            Assert.Null(Utils.GetKVSReply(null));
        }

        [Fact]
        public void DelayedAppendsAreToldAsAddsForTheLogToFollowAndOtherBatchesAsOneReset()
        {
            var messages = new ObservableCollectionEx<int> { 1, 2, 3, 4 };
            var told = new List<string>();
            // Each notification is logged as its action, plus, for an Add, its first new item and
            // that item's index.
            messages.CollectionChanged += (sender, args) => told.Add(args.Action + (args.NewItems == null ? "" : " " + args.NewItems[0] + "@" + args.NewStartingIndex));

            // Appends made while notifications are delayed are reported on dispose as one Add per
            // item, at indexes 4 and 5 after the four existing items.
            using (var delayed = messages.DelayNotifications())
                delayed.AddRange(new[] { 5, 6 });
            Assert.Equal(new[] { "Add 5@4", "Add 6@5" }, told);

            told.Clear();
            using (var delayed = messages.DelayNotifications())
            {
                // The batch includes a removal, so it cannot be reported as appends, and a single
                // Reset is raised on dispose.
                delayed.RemoveWhere(m => m % 2 == 0);
                delayed.AddRange(new[] { 7 });
            }
            Assert.Equal(new[] { 1, 3, 5, 7 }, messages);
            Assert.Equal(new[] { "Reset" }, told);
        }
    }
}
