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
            KVS kvs = JsonConvert.DeserializeObject<KVS>("{\"Error\":\"none\",\"ErrorCode\":-3,\"PayloadSize\":512,\"Scale\":1.5}");

            Assert.Equal("none", kvs.GetString("Error"));
            Assert.Equal(-3, kvs.GetInt("ErrorCode"));
            Assert.Equal(512, kvs.GetInt("PayloadSize"));
            Assert.Equal("1.5", kvs["Scale"]);
        }

        [Fact]
        public void MissingOrUnreadableValuesReadAsDefaults()
        {
            var kvs = new KVS { ["Text"] = "abc", ["Fraction"] = "1.5", ["Empty"] = "" };

            Assert.Null(kvs.GetString("Missing"));
            Assert.Equal(0, kvs.GetInt("Missing"));
            Assert.Equal(0, kvs.GetInt("Text"));
            Assert.Equal(0, kvs.GetInt("Fraction"));
            Assert.Equal(0, kvs.GetInt("Empty"));
        }
    }
}
