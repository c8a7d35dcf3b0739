/*
 * Checks that import-dialog parameters end up in the key-value set sent with an upload. Booleans
 * go as "1" or "0" and numbers as their text, and each file type writes only its own keys.
 */
using CommonCS;
using Control.ViewModel;
using Imported;
using Xunit;

namespace Tests.Control
{
    public class ImportTests
    {
        [Fact]
        public void TheImportDialogsParametersGoWithTheUpload()
        {
            var pdf = new PDFParams(Model.XLS10) { Center = true, MaterialId = 12, AllStrokesAsVectors = true };
            pdf.EngraverString = "XLS10MWH";   // the engraver chosen in the dialog
            var kvs = new KVS();
            pdf.ToKVS(kvs);
            Assert.Equal("1", kvs["bCenter"]);
            // The model sent is XLS10MW, taken from the engraver string, not the XLS10 the
            // parameters were built with.
            Assert.Equal(((int)Model.XLS10MW).ToString(), kvs["nModel"]);
            Assert.Equal("12", kvs["nMaterialId"]);
            Assert.Equal("1", kvs["bAllStrokesAsVectors"]);

            var dxf = new DXFParams(Model.XLS10) { Units = DXF_UNITS.MM, MilsPerUnit = 39.37 };
            kvs = new KVS();
            dxf.ToKVS(kvs);
            Assert.Equal("0", kvs["bCenter"]);
            Assert.Equal(((int)DXF_UNITS.MM).ToString(), kvs["nUnits"]);
            Assert.Equal("39.37", kvs["fMilsPerUnit"]);
            // The DXF set carries no vector-stroke key, unlike the PDF one.
            Assert.False(kvs.ContainsKey("bAllStrokesAsVectors"));
        }
    }
}
