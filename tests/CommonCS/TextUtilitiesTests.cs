/*
 * Runs through small TextUtilities helpers: byte conversion, null, empty and whitespace checks,
 * tag removal, parsing with a fallback, invariant formatting, and sorted unique insertion into a
 * list.
 */
using System.Collections.Generic;
using CommonCS;
using Xunit;

namespace Tests.CommonCS
{
    public class TextUtilitiesTests
    {
        [Fact]
        public void TextAndCollectionHelpersFollowTheirRules()
        {
            Assert.Equal(new byte[] { 0x21, 0x40, 0x23, 0x24 }, TextUtilities.ToBytes("!@#$"));
            Assert.True(TextUtilities.IsNullOrEmpty(""));
            Assert.False(" ".IsNullOrEmpty());
            Assert.True(" ".IsNullOrWhiteSpace());
            Assert.Equal("bold", "<b>bold</b>".RemoveAllTags());
            Assert.Equal(12, "12".Parse(0));
            Assert.Equal(7, "seven".Parse(7));
            Assert.Equal("1.5", 1.5.ToInvariantString());

            var list = new List<int> { 1, 5 };
            // 3 lands between 1 and 5; adding 5 again leaves the list unchanged.
            list.InsertSortedUnique(3);
            list.InsertSortedUnique(5);
            Assert.Equal(new[] { 1, 3, 5 }, list);
            // Index 3 is past the end, so the default 0 is returned.
            Assert.Equal(0, list.GetByIndexOrDefault(3));
            Assert.True(((List<int>)null).IsNullOrEmpty());
        }
    }
}
