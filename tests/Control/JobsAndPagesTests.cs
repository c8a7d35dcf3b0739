/*
 * Checks how a page is named to the service and compared, and how a cached thumbnail's file name
 * yields its page and pixel size.
 */
using Control.ViewModel;
using Xunit;

namespace Tests.Control
{
    public class JobsAndPagesTests
    {
        [Fact]
        public void APageIsNamedToTheServiceByItsJobsHexIdAndItsNumber()
        {
            var page = new PageId(0x1A2B, 2);

            // The job id 0x1A2B goes as upper-case hex, the page as decimal.
            Assert.Equal("JobId=1A2B&Page=2", page.ToUrlString());
            Assert.True(page == new PageId(0x1A2B, 2));
            Assert.True(page != new PageId(0x1A2B, 0));
            Assert.False(page == null);
        }

        [Fact]
        public void ACachedThumbnailsFileNameGivesItsPageAndSizeAndAnyOtherFileNoPage()
        {
            int size = 0;
            // The folder is ignored: 1A2B-3 gives the job and page, and thumb128 gives the size.
            PageId page = Page.ThumbFileNameToPageId("/cache/host/1A2B-3.thumb128.png", ref size);
            Assert.Equal(new PageId(0x1A2B, 3), page);
            Assert.Equal(128, size);

            // With no page number after the hex id, the page is 0.
            page = Page.ThumbFileNameToPageId("1A2B.thumb32.png", ref size);
            Assert.Equal(new PageId(0x1A2B, 0), page);
            Assert.Equal(32, size);

            Assert.Equal(0u, Page.ThumbFileNameToPageId("1A2B.preview2048.png", ref size).jobId);   // no thumbnail to download
        }
    }
}
