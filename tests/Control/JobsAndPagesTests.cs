using System.Runtime.Serialization;
using CommonCS;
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

            Assert.Equal("JobId=1A2B&Page=2", page.ToUrlString());
            Assert.True(page == new PageId(0x1A2B, 2));
            Assert.True(page != new PageId(0x1A2B, 0));
            Assert.False(page == null);
        }

        [Fact]
        public void ACachedThumbnailsFileNameGivesItsPageAndSizeAndAnyOtherFileNoPage()
        {
            int size = 0;
            PageId page = Page.ThumbFileNameToPageId("/cache/host/1A2B-3.thumb128.png", ref size);
            Assert.Equal(new PageId(0x1A2B, 3), page);
            Assert.Equal(128, size);

            page = Page.ThumbFileNameToPageId("1A2B.thumb32.png", ref size);
            Assert.Equal(new PageId(0x1A2B, 0), page);
            Assert.Equal(32, size);

            Assert.Equal(0u, Page.ThumbFileNameToPageId("1A2B.preview2048.png", ref size).jobId);   // no thumbnail to download
        }

        [Fact]
        public void AJobsIdGoesToTheServiceInHexAndAnUnreadableIdIsNoJob()
        {
            Assert.Equal("1A2B", Job.IdToString(0x1A2B));
            Assert.Equal(0x1A2Bu, Job.StringToId("1a2b"));
            Assert.Equal(0u, Job.StringToId("Preview&JobId"));
        }

        [Fact]
        public void AnEstimatesProgressFromTheServiceShowsOnItsPageUntilTheEstimateEnds()
        {
            // The page's job is not used by the estimate (a job cannot be made without WPF: its name goes to the server).
            // The texts (button, queue position) are translated through the main view model, which cannot load without WPF.
            var page = new Page((Job)FormatterServices.GetUninitializedObject(typeof(Job)), 0);

            page.SetEstimationInfo(new KVS { ["status"] = "estimating", ["progress"] = "0.25", ["timeEstimateMS"] = "90000", ["queuePosition"] = "0" });
            Assert.True(page.IsEstimating);
            Assert.Equal("25 %", page.EstimationProgressPercentsString);
            Assert.Equal(90u, page.EstimatedTimeSec);
            Assert.True(page.ShoudRequestEstimationStatus);

            page.SetEstimationInfo(new KVS { ["status"] = "done", ["timeEstimateMS"] = "120000" });
            Assert.False(page.IsEstimating || page.IsWaiting);
            Assert.False(page.ShoudRequestEstimationStatus);
            Assert.Equal(120u, page.EstimatedTimeSec);
            Assert.Equal("", page.EstimateStatusString);

            page.SetEstimationInfo(new KVS { ["timeEstimateMS"] = "5000" });   // no status: not an estimate's reply
            Assert.Equal(120u, page.EstimatedTimeSec);
        }
    }
}
