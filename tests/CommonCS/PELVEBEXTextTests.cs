/*
 * Builds a small spreadsheet file, a zip holding only content.xml, and loads it into PELVEBEXText
 * to check how a named table's language column becomes translations. Row writes plain text cells
 * and passes raw cell XML through unchanged. That lets the rows include empty cells, repeated
 * cells and a row with no ID.
 */
using System;
using System.IO;
using CommonCS;
using Ionic.Zip;
using Xunit;

namespace Tests.CommonCS
{
    public class PELVEBEXTextTests
    {
        /// <summary>
        /// A cell that starts with &lt; is used as given, so callers can write repeated or empty
        /// cells.
        /// </summary>
        static string Row(params string[] cells)
        {
            string row = "<table:table-row>";
            foreach (var cell in cells)
                row += cell.StartsWith("<") ? cell : "<table:table-cell><text:p>" + cell + "</text:p></table:table-cell>";
            return row + "</table:table-row>";
        }

        static string WriteOds()
        {
            // There are two tables. Other comes first and has a wrong German text, so reading it
            // instead of Strings would fail. In Strings the header ends in three repeated empty
            // cells, and the bye row has an empty German cell. One row has no ID, and in the ok
            // row one cell repeated three times fills English, French and German with OK. The
            // multi row holds a backslash and an n as two characters, which loading turns into a
            // line break.
            string content =
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                "<office:document-content xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\"" +
                " xmlns:table=\"urn:oasis:names:tc:opendocument:xmlns:table:1.0\" xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\">" +
                "<office:body><office:spreadsheet>" +
                "<table:table table:name=\"Other\">" + Row("ID", "English", "German") + Row("hello", "Hello", "Falsch") + "</table:table>" +
                "<table:table table:name=\"Strings\">" +
                Row("ID", "English", "French", "German", "<table:table-cell table:number-columns-repeated=\"3\"/>") +
                Row("hello", "Hello", "Bonjour", "Hallo") +
                Row("bye", "Bye", "Au revoir", "<table:table-cell/>") +
                Row("<table:table-cell/>", "Yes", "Oui", "Ja") +
                Row("ok", "<table:table-cell table:number-columns-repeated=\"3\"><text:p>OK</text:p></table:table-cell>") +
                Row("multi", "line\\nbreak", "", "Zeile\\nUmbruch") +
                "</table:table></office:spreadsheet></office:body></office:document-content>";
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ods");
            using (var zip = new ZipFile())
            {
                // content.xml is the only entry written into the zip.
                zip.AddEntry("content.xml", content);
                zip.Save(file);
            }
            return file;
        }

        [Fact]
        public void LoadsLanguageColumnOfNamedTableAndTranslatesIdsAndEnglishFallingBackToKey()
        {
            string file = WriteOds();
            var text = new PELVEBEXText();
            // The table and language names are given in lowercase, so the assertions show that
            // they match regardless of case.
            text.Load(file, "strings", "german");
            File.Delete(file);

            // The German cell of bye is empty, so bye falls back to its English text.
            Assert.Equal("Hallo", text["hello"]);
            Assert.Equal("Bye", text["bye"]);
            // The row without an ID is reached through its English text.
            Assert.Equal("Ja", text["Yes"]);
            Assert.Equal("OK", text["ok"]);
            Assert.Equal("Zeile\nUmbruch", text["multi"]);
            Assert.Equal("not in table", text["not in table"]);
            // The keys are the IDs in row order, skipping the row without one, followed by English
            // texts. Bye and OK are not among those English texts.
            Assert.Equal(new[] { "hello", "bye", "ok", "multi", "Hello", "Yes", "line\nbreak" }, text.GetAllKeys());
        }

        [Fact]
        public void EnglishLoadsOnlyIdsAndMissingTableOrFileLeavesKeys()
        {
            string file = WriteOds();
            var english = new PELVEBEXText();
            english.Load(file, "Strings", "English");
            var missingTable = new PELVEBEXText();
            missingTable.Load(file, "Nothing", "German");
            var missingFile = new PELVEBEXText();
            missingFile.Load(file + ".none", "Strings", "German");
            File.Delete(file);

            // With English chosen, IDs translate to their English text.
            Assert.Equal("Hello", english["hello"]);
            Assert.Equal("Yes", english["Yes"]);
            // A table or file that is not found does not make Load throw, and lookups give back
            // the key itself.
            Assert.Equal("hello", missingTable["hello"]);
            Assert.Equal("hello", missingFile["hello"]);
        }
    }
}
