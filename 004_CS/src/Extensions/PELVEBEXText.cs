/*
 * Reads a translation table from an OpenDocument spreadsheet and answers lookups by ID or by
 * English text. Load pulls content.xml out of the zip, finds the sheet by name, and reads every
 * row as ID, English and one foreign-language column. The language column is chosen by matching
 * its header. The rows fill two maps: IdToString and EnglishToForeign. The indexer checks the ID
 * map first, then the English map, and otherwise returns its input unchanged. Any exception inside
 * Load is caught and passed to a trace call with the message, so a failed load keeps whatever
 * entries were stored before the failure.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace CommonCS
{
    public class PELVEBEXText
    {
		private static readonly XNamespace nsOffice = "urn:oasis:names:tc:opendocument:xmlns:office:1.0";
		private static readonly XNamespace nsTable = "urn:oasis:names:tc:opendocument:xmlns:table:1.0";
		private static readonly XNamespace nsText = "urn:oasis:names:tc:opendocument:xmlns:text:1.0";

		private static readonly XName xnSpreadsheet = nsOffice + "spreadsheet";
		private static readonly XName xnTable = nsTable + "table";
		private static readonly XName xnTableName = nsTable + "name";
		private static readonly XName xnTableRow = nsTable + "table-row";
		private static readonly XName xnTableCell = nsTable + "table-cell";
		private static readonly XName xnCellValue = nsText + "p";
		/// <summary>
		/// ODF stores a run of identical adjacent cells as one element carrying this repeat count,
		/// so reading a row must expand it.
		/// </summary>
		private static readonly XName xnCellRepeat = nsTable + "number-columns-repeated";

        /// <summary>
        /// Fixed column positions in every data row: the first cell holds the ID and the second
        /// holds the English text.
        /// </summary>
        private const int colID = 0;
        private const int colEnglish = 1;
        /// <summary>
        /// A row whose first cell equals this text exactly (case-sensitive) is treated as the
        /// header and skipped as data.
        /// </summary>
        private const string idColumnHeader = "ID";

        public void Load(string odsFileName, string tableName, string language)
		{
			try
			{
				var xd = OdsToXML(odsFileName);
				var sheet = xd.Descendants(xnSpreadsheet).FirstOrDefault();
				if (sheet == null)
					throw new UserException("Can't find spreadsheet");

				// The sheet name is compared case-insensitively with the invariant culture, and
				// the first match wins.
				var table = sheet.Descendants(xnTable).FirstOrDefault(
					el => string.Compare(
						el.Attribute(xnTableName).Value,
						tableName,
						true,
						CultureInfo.InvariantCulture) == 0);
				if (table == null)
					throw new UserException("Can't find table");

	            // Expands each cell by its repeat count, stopping once maxCols strings exist, so a
	            // large repeat count on trailing blank cells cannot produce a huge list. If the
	            // repeat attribute does not parse, TryParse leaves rep at 0 and that cell adds
	            // nothing. Example: a cell with repeat 3 and maxCols 2 yields 2 copies.
	            Func<XElement, int, List<string>> RowToStrings = (row, maxCols) =>
	            {
		            var r = new List<string>();
		            foreach (var el in row.Elements(xnTableCell))
		            {
			            if (r.Count >= maxCols)
			            {
				            break;
			            }

			            // Value joins the text of all nested elements, and literal backslash-n and
			            // backslash-r sequences in the sheet become real line breaks.
			            var t = el.Value.Replace("\\n", "\n").Replace("\\r", "\r");

			            var attrRep = el.Attribute(xnCellRepeat);
			            var rep = 1;
			            if (attrRep != null)
				            int.TryParse(attrRep.Value, out rep);

			            for (var i = 0; i < rep && r.Count < maxCols; i++)
			            {
				            r.Add(t);
			            }
		            }
		            return r;
	            };

	            Func<string, bool> notempty = s => !TextUtilities.IsNullOrWhiteSpace(s);

	            // Only direct table-row children of the table are read, and the first of them is
	            // taken as the header.
	            var rows = table.Elements()
		            .Where(el => el.Name == xnTableRow);

                var h = rows.FirstOrDefault();
				if (h == null)
				{
					throw new UserException("Table has no header");
				}

                // The header is read up to 128 columns, and its blank trailing cells are trimmed
                // below. That trimmed count then limits how many cells are read from every other
                // row.
                var colNames = RowToStrings(h, 128);

				// cut unused cols
                var colsWithData = colNames.FindLastIndex(s => notempty(s));
                colNames = colNames.Take(colsWithData + 1).ToList();

                // Example: header "ID, English, German" with language "german" gives colForeign 2.
                // A missing header gives -1, and a match on the ID column gives 0; both fall back
                // to English only.
                var colForeign = colNames.FindIndex(
		            s => string.Compare(s, language, StringComparison.OrdinalIgnoreCase) == 0);

	            var englishOnly = (colForeign == -1 || colForeign == 0);

                // A lazy query that projects each row to its ID, English and foreign text. It
                // drops the header row and any row with both ID and English blank. Each foreach
                // below runs the query again from the XML.
                var cells =
		            rows
		            .Select(row => new
		            {
			            row = row,
			            columns = RowToStrings(row, colNames.Count),
		            })
		            .Select(a => new
		            {
			            a = a,
			            id = a.columns[colID],
		            })
		            .Where(a => a.id != idColumnHeader)
		            .Select(a => new
		            {
			            a = a,
			            english = a.a.columns[colEnglish],
		            })
		            .Where(a => notempty(a.a.id) || notempty(a.english))
		            .Select(a => new
		            {
			            a = a,
			            foreign = englishOnly ? string.Empty : a.a.a.columns[colForeign],
		            })
		            .Select(a => new
		            {
			            id = a.a.a.id,
			            english = a.a.english,
			            foreign = a.foreign
		            });

	            // With no foreign column, only rows that have both an ID and English text are
	            // mapped, ID to English.
	            if (englishOnly)
	            {
		            foreach (var cell in cells
			            .Where(cell => notempty(cell.english) && notempty(cell.id)))
		            {
			            IdToString[cell.id] = cell.english;
		            }
		            return;
	            }

	            // Each ID maps to the foreign text when present, else to the English text. Rows
	            // with both blank add nothing.
	            foreach (var cell in cells
		            .Where(cell => notempty(cell.id)))
	            {
		            if (notempty(cell.foreign))
		            {
			            IdToString[cell.id] = cell.foreign;
		            }
		            else if (notempty(cell.english))
		            {
			            IdToString[cell.id] = cell.english;
		            }
	            }

	            // English-to-foreign entries are added regardless of the ID, so the indexer can
	            // translate English text directly.
	            foreach (var cell in cells
		            .Where(cell => notempty(cell.foreign) && notempty(cell.english)))
	            {
		            EnglishToForeign[cell.english] = cell.foreign;
	            }
			}
			catch (Exception ex)
			{
				cu.Trace("Error loading language " + language + " from table " + tableName + " of file " + odsFileName + ": " + ex.Message);
			}
		}

        private readonly KVS EnglishToForeign = new KVS();
        private readonly KVS IdToString = new KVS();

        /// <summary>
        /// Unknown IDs fall back to "English". Example: 4 gives "German", and 99 gives "English".
        /// </summary>
        public static string LanguageIdToLanguageName(int id)
        {
            string s;
            if (!idToNameMapping.TryGetValue(id, out s))
            {
                s = "English";
            }
            return s;
        }

        private static readonly Dictionary<int, string> idToNameMapping =
            new Dictionary<int, string>() {
            { 0, "English" },
            { 1, "Spanish" },
            { 2, "French" },
            { 3, "Dutch" },
            { 4, "German" },
            { 5, "Italian" },
            { 6, "Japanese" },
            { 7, "Polish" },
            { 8, "Portuguese" },
            { 9, "Danish" },
            { 10, "Croatian" },
            { 11, "Chinese" },
            { 12, "Korean" },
            { 13, "Russian" },
        };

        /// <summary>
        /// The file is opened read-only while allowing other readers. Extraction leaves the memory
        /// stream positioned at its end, so it must be rewound before XDocument can parse it.
        /// </summary>
        private static XDocument OdsToXML(string odsFileName)
        {
            using(var fs = new FileStream(odsFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var entry = ZipFile.Read(fs)["content.xml"];
                using (var stream = new MemoryStream())
                {
                    entry.Extract(stream);
                    stream.Seek(0, SeekOrigin.Begin);
                    return XDocument.Load(XmlReader.Create(stream));
                }
            }
        }

        /// <summary>
        /// Returns every ID, plus each English key that does not appear as a value in the ID map.
        /// Each English key is checked by a linear scan over those values.
        /// </summary>
        public IEnumerable<string> GetAllKeys()
        {
            return IdToString.Keys.Concat(EnglishToForeign.Keys.Where(key => IdToString.Values.FirstOrDefault(s => (s == key)) == null));
        }

        /// <summary>
        /// An ID with a non-blank value wins. Otherwise the English map is tried, and if that
        /// yields nothing the key itself is returned. Example: an unmapped "xyz" returns "xyz".
        /// </summary>
        public string this[string s]
        {
            get
            {
                string r = null;
                if (IdToString != null && IdToString.TryGetValue(s, out r) && !r.IsNullOrWhiteSpace())
                {
                    return r;
                }
                if (EnglishToForeign != null)
                {
                    EnglishToForeign.TryGetValue(s, out r);
                }
                if (r == null)
                {
                    r = s;
                }
                return r;
            }
        }

        
    }
}
