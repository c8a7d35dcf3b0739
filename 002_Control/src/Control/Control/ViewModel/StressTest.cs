/*
 * Runs a server load test by opening three HttpInterface connections and chaining requests on
 * each. Page previews cycle through the print queue, and each reply requests the next one. At
 * MEDIUM and above, estimation requests are queued and a two-second timer polls their progress. At
 * HIGH, a log subscription is reissued on every reply. IsRunning is simply whether the interface
 * list exists: Start builds the list and Stop disposes it and sets it to null, so each chain ends
 * at its next IsRunning check. A one-second timer publishes elapsed time, and any lost connection
 * stops the whole test.
 */
using CommonCS;
using Control.View.Dialogs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using static System.Windows.SystemParameters;

namespace Control.ViewModel
{
    public class StressTest : ViewModelBaseApp, IDisposable
    {
        #region Properties

        private readonly Stopwatch sinceStarted = new Stopwatch();
        private List<HttpInterface> interfaces;

        /// <summary>
        /// The three role getters read fixed positions 0, 1 and 2, which must match the order Start
        /// adds the interfaces. They return null only while the list is null or empty.
        /// </summary>
        private HttpInterface previewInterface
        {
            get
            {
                return interfaces.IsNullOrEmpty() ? null : interfaces[0];
            }
        }

        private HttpInterface estimateInterface
        {
            get
            {
                return interfaces.IsNullOrEmpty() ? null : interfaces[1];
            }
        }

        private HttpInterface logInterface
        {
            get
            {
                return interfaces.IsNullOrEmpty() ? null : interfaces[2];
            }
        }

        /// <summary>
        /// There is no separate running flag; Stop nulls the interface list, which makes this
        /// false.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return interfaces != null;
            }
        }

        public bool IsNotRunning
        {
            get
            {
                return !IsRunning;
            }
        }

        private double averageCpu = 0.0;
        /// <summary>
        /// The setter also raises RunningText because that text embeds the CPU value.
        /// </summary>
        public double AverageCPU
        {
            get
            {
                return averageCpu;
            }
            private set
            {
                if (Equals(averageCpu, value)) { return; }
                averageCpu = value;
                RaisePropertyChanged("RunningText");
                RaisePropertyChanged("AverageCPU");
            }
        }

        private double secondsSinceStarted = 0.0;
        public double SecondsSinceStarted
        {
            get
            {
                return secondsSinceStarted;
            }
            private set
            {
                if (Equals(secondsSinceStarted, value)) { return; }
                secondsSinceStarted = value;
                RaisePropertyChanged("SecondsSinceStarted");
            }
        }

        public string RunningText
        {
            get
            {
                if (!IsRunning) { return string.Empty; }
                // Elapsed seconds are truncated to UInt32 before formatting, so 75.9 s is passed
                // as 75.
                return string.Format(transtext[@"running time {0}, CPU {1} %"], Utils.SecondsToJobTimeString((UInt32)sinceStarted.Elapsed.TotalSeconds), AverageCPU.ToString("N0"));
            }
        }

        /// <summary>
        /// The numeric values double as list indexes through StressIndex, so their order must match
        /// the stressLevels array built in the constructor.
        /// </summary>
        public enum enStressLevel { LIGHT = 0, MEDIUM = 1, HIGH = 2 };
        private enStressLevel stressLevel = enStressLevel.LIGHT;
        public enStressLevel StressLevel
        {
            get
            {
                return stressLevel;
            }
            set
            {
                if (Equals(stressLevel, value)) { return; }
                stressLevel = value;
                RaisePropertyChanged("StressIndex");
                RaisePropertyChanged("StressLevel");
            }
        }

        private readonly string[] stressLevels;
        public IEnumerable<string> StressLevels
        {
            get
            {
                return this.stressLevels;
            }
        }

        public int StressIndex
        {
            get
            {
                return (int)StressLevel;
            }
            set
            {
                if (Equals(StressIndex, value)) { return; }
                StressLevel = (enStressLevel)value;
                RaisePropertyChanged("StressIndex");
            }
        }

        #endregion

        public StressTest(Server server) : base(server)
        {
            // Labels are listed in enum order so a selected list index maps straight onto
            // StressIndex.
            stressLevels = new string[] {
                transtext["Light"],
                transtext["Medium"],
                transtext["High"]
            };
            StressLevel = enStressLevel.LIGHT;
        }

        internal void Start()
        {
            if (IsRunning) { return; }
            // Users below FullControl get a log entry and no interfaces are created, so IsRunning
            // stays false.
            if (Server.LoginVM.CurrentUser.Access < Imported.AccessLevels.FullControl)
            {
                cu.log("Client", "Stress test 2 not started - access denied");
                return;
            }

            var dispatcher = Application.Current.Dispatcher;
            // The add order fixes the roles: index 0 previews, 1 estimates, 2 logs. After the list
            // exists, NextPreview(null) begins cycling from the start of the queue.
            interfaces = new List<HttpInterface>();
            interfaces.Add(new HttpInterface(dispatcher, OnConnectionStatusChanged, Server.ServerHost, Constants.IPPortNumber, "test1"));
            interfaces.Add(new HttpInterface(dispatcher, OnConnectionStatusChanged, Server.ServerHost, Constants.IPPortNumber, "test2"));
            interfaces.Add(new HttpInterface(dispatcher, OnConnectionStatusChanged, Server.ServerHost, Constants.IPPortNumber, "test3"));

            //start preview cycling
            NextPreview(null);

            //estimating
            if (StressLevel >= enStressLevel.MEDIUM) { NextEstimate(); }
            //logging
            if (StressLevel >= enStressLevel.HIGH) { NextLog(); }

            sinceStarted.Start();
            // A one-second dispatcher timer copies the stopwatch into SecondsSinceStarted for
            // bindings.
            runtimeTimer = new System.Windows.Threading.DispatcherTimer();
            runtimeTimer.Interval = TimeSpan.FromSeconds(1);
            runtimeTimer.Tick += (object sender, EventArgs args) => { SecondsSinceStarted = sinceStarted.Elapsed.TotalSeconds; };
            runtimeTimer.Start();

            NotifyAll();
        }

        internal void Stop()
        {
            if (!IsRunning) { return; }
            sinceStarted.Stop();

            // Timers are stopped first so no further estimate polls or runtime ticks fire during
            // teardown.
            if (estimatorTimer != null) { estimatorTimer.Stop(); estimatorTimer = null; }
            if (runtimeTimer != null) { runtimeTimer.Stop(); runtimeTimer = null; }

            // Three separate passes finish each step on every interface (clear and cancel, then
            // request stop, then dispose) before starting the next step. Nulling the list
            // afterwards makes late callbacks return at their IsRunning check.
            foreach (var inter in interfaces)
            {
                inter.ClearQueue();
                inter.CancelAsync();
            }
            foreach (var inter in interfaces)
            {
                inter.RequestStop();
            }
            foreach (var inter in interfaces)
            {
                inter.Dispose();
            }
            interfaces.Clear();
            interfaces = null;
            NotifyAll();
        }

        private void OnConnectionStatusChanged(bool bConnected)
        {
            // A disconnect on any one of the three interfaces ends the whole test.
            if (!bConnected) { Stop(); }
        }

        /// <summary>
        /// gets the next page after pageId, or the first page of the next job, or the first page of the first job, or null if there are no pages
        /// </summary>
        /// <param name="pageId"></param>
        /// <returns></returns>
        private Page GetNextPage(PageId pageId)
        {
            // An unknown or null pageId starts from the first page of the first job and returns
            // the page after it. For example, with jobs A (pages 1, 2) and B (page 1): A2 gives
            // B1, and B1 wraps back to A1. With one single-page job, the same page comes back. A
            // next job with no pages returns null, which ends the calling chain.
            var jobs = Server.PrintQueue.Jobs;
            if (jobs == null) { return null; }

            Page page = Server.PrintQueue.FindPage(pageId);
            if (page == null)
            {
                //find first page in list
                var firstJob = jobs.FirstOrDefault();
                if (firstJob == null) { return null; }
                page = firstJob.Pages.FirstOrDefault();
                if (page == null) { return null; }
            }

            var job = page.Job;
            Page nextPage = null;
            int pageIndex = job.Pages.IndexOf(page);
            if (pageIndex < job.Pages.Count - 1) { nextPage = job.Pages[pageIndex + 1]; }
            else
            {
                Job nextJob = null;
                int jobIndex = jobs.IndexOf(job);
                if (jobIndex < jobs.Count - 1) { nextJob = jobs[jobIndex + 1]; }
                else { nextJob = jobs[0]; }
                nextPage = nextJob.Pages.FirstOrDefault(); //if no pages, null
            }
            return nextPage;
        }

        private void NextPreview(PageId pageId)
        {
            if (!IsRunning) { return; }

            Page page = GetNextPage(pageId);
            if (page == null) { return; }

            // The Page parameter is omitted when PageNo is 0.
            string cmd = @"Preview&JobId=" + page.Job.IdString + (page.PageNo == 0 ? string.Empty : @"&Page=" + page.PageNo) + @"&Zoom=4&Width=1500&Height=1000";
            // The next preview is requested only from this reply callback, so at most one preview
            // is queued at a time.
            previewInterface.AddMsgData(cmd, (byte[] reply) =>
            {
                NextPreview(page.PageId);
                cu.Trace(@"Test Preview size " + reply.Length);
            });
        }

        DispatcherTimer estimatorTimer;
        DispatcherTimer runtimeTimer;

        /// <summary>
        /// Holds the page whose estimate the timer is currently polling. It is null until the first
        /// NextEstimate call.
        /// </summary>
        private PageId estimatePageId;

        /// <summary>
        /// Each tick asks for progress. While the status is "estimating" or "waiting", or the reply
        /// can't be parsed, nothing happens. Any other status moves on to the next page.
        /// </summary>
        private void OnEstimateTimer()
        {
            if (!IsRunning || estimatePageId == null) { return; }
            u.TrySilent("Estimation", () =>
            {
                estimateInterface.AddMsgString(@"JobOp&" + estimatePageId.ToUrlString() + @"&op=estimate&param=getProgress", (string reply) =>
                {
                    var kvs = Utils.GetKVSReply(reply); if (kvs == null) { return; }
                    string text = kvs.GetString(@"status");
                    if (text == @"estimating" || text == @"waiting") { return; }
                    NextEstimate();
                });
            });
        }

        private void NextEstimate()
        {
            if (!IsRunning) { return; }

            Page page = GetNextPage(estimatePageId);
            if (page == null) { return; }

            var modelInfo = page.Job.ModelInfo;

            string cmd = @"JobOp&" + page.PageId.ToUrlString() + @"&op=estimate&param=addToQueue";
            // A laser is added only for an index above 0 that lies inside AllPossibleLasers. For
            // example, EstimatorLaserIndex2 = 3 with five lasers appends &laserId2= plus that
            // laser's ID, while index 0 adds nothing.
            Action<int, int> addLaserIndices = (laserIndex, i) =>
            {
                if (laserIndex > 0 && !modelInfo.AllPossibleLasers.IsNullOrEmpty() && laserIndex < modelInfo.AllPossibleLasers.Count)
                {
                    cmd += @"&laserId" + i + "=" + modelInfo.AllPossibleLasers[laserIndex].ID;
                }
            };
            addLaserIndices(page.Job.EstimatorLaserIndex1, 1);
            addLaserIndices(page.Job.EstimatorLaserIndex2, 2);
            addLaserIndices(page.Job.EstimatorLaserIndex3, 3);

            // Set before sending so the next timer tick polls this page.
            estimatePageId = page.PageId;
            estimateInterface.AddMsgData(cmd, (byte[] reply) =>
            {
            });

            // The timer is created once and reused; later calls just restart it.
            if (estimatorTimer == null)
            {
                estimatorTimer = new System.Windows.Threading.DispatcherTimer();
                estimatorTimer.Interval = TimeSpan.FromSeconds(2);
                estimatorTimer.Tick += (object sender, EventArgs args) =>
                {
                    OnEstimateTimer();
                };
            }

            estimatorTimer.Start();
        }

        private void NextLog()
        {
            if (!IsRunning) { return; }

            string cmd = @"SubscribeToLogMessages&TimePeriod=All&test=true";
            // Each reply immediately resubscribes, keeping one log request in flight while the
            // test runs.
            logInterface.AddMsgData(cmd, (byte[] reply) =>
            {
                //not much to do with the reply
                NextLog();
            });
        }

        public void Dispose()
        {
            // Stop returns at once when not running, so repeated Dispose calls do nothing.
            Stop();
        }
    }
}
