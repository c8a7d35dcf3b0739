using CommonCS;
using Control.ViewModel;
using Xunit;

namespace Tests.Control
{
    /// <summary>
    /// The preview's duplication (fill field) and relocation as they go to and come from the control service. The preview's
    /// mouse jobs (pan, zoom, moving the image, deleting a duplicate) and the relocate tool's undo, redo and relocation to the
    /// head cannot run here: they go through PreviewVM, which cannot load under Mono (its field of WPF type Visibility).
    /// </summary>
    public class PreviewTests
    {
        [Fact]
        public void ADuplicationGoesAsRowsColumnsGapsFieldAndTheTilesKeptAndComesBackTheSame()
        {
            var dup = new ImageDuplication { Rows = 2, Cols = 3, GapXInches = 0.25, GapYInches = 0.5 };
            dup.ToggleDeleted(1, 2);   // tiles count from 1: column 1 of row 2,
            dup.ToggleDeleted(2, 1);   // then column 2 of row 1: the server's reply lists them the other way round

            // Gaps go in mils (0.25 in is 250), then the field, then one flag per tile row by row:
            // 2×3 tiles give six, 0 for the two deleted.
            Assert.Equal("2,3,250,500,24000,16000,1,0,1,0,1,1", dup.ToString());
            ImageDuplication back = ImageDuplication.Parse(dup.ToString());
            // == compares the values, not the references.
            Assert.True(back == dup);
            Assert.Contains(new PointT<int>(2, 1), back.DeletedTiles);

            dup.Clear();   // the fill panel's reset: one image, the default gap
            // After Clear: 1×1, 100-mil gaps, the same field, and a single kept tile.
            Assert.Equal("1,1,100,100,24000,16000,1", dup.ToString());

            Assert.True(ImageDuplication.Parse("") == dup);      // none from the server: one image
            Assert.True(ImageDuplication.Parse("3,4") == dup);   // too few values: one image
        }

        [Fact]
        public void ARelocationIsItsMilsAndWhetherItIsThePagesAndTooFewValuesAreNone()
        {
            RELOCPOINT reloc = RELOCPOINT.Parse("1500,-250,1");
            Assert.Equal(1500, reloc.x);
            Assert.Equal(-250, reloc.y);
            Assert.True(reloc.bPage);
            Assert.Equal("1500,-250,1", reloc.ToString());

            // A space separates values too; with no third value bPage stays false.
            Assert.True(RELOCPOINT.Parse("7 8") == new RELOCPOINT { x = 7, y = 8 });
            // A single value gives the default point.
            Assert.True(RELOCPOINT.Parse("12") == new RELOCPOINT());
        }
    }
}
