using CommonCS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.IO;
using Control.View.Dialogs;
using System.Text;

namespace Control.ViewModel
{
    /// <summary>
    /// One page of a job as shown in the UI: relocation, duplication, thumbnails, estimation state
    /// and preview downloads, refreshed from server KVS by Parse.
    /// </summary>
    public class Page : ViewModelBaseApp
    {
        private Job job;
        private int pageNumber;
        private PageId pageId;
        private ImageDuplication duplication;

        public Job Job
        {
            get
            {
                return job;
            }
            private set
            {
                // Compared as object references, so any == overload on Job is bypassed.
                if ((object)job == (object)value)
                {
                    return;
                }
                job = value;
                // Dummy state and thumbnail paths both depend on the job.
                RaisePropertyChanged(() => IsDummyPage);
                RaisePropertyChanged(() => Thumbnail32);
                RaisePropertyChanged(() => Thumbnail128);
                RaisePropertyChanged(() => Job);
            }
        }

        public int PageNo
        {
            get
            {
                return pageNumber;
            }
            private set
            {
                if (Equals(pageNumber, value))
                {
                    return;
                }
                pageNumber = value;
                // Thumbnail names and Suffix depend on the page number. Page 0 has no suffix.
                RaisePropertyChanged(() => Thumbnail32);
                RaisePropertyChanged(() => Thumbnail128);
                RaisePropertyChanged(() => Suffix);
                RaisePropertyChanged(() => PageNo);
            }
        }

        public PageId PageId
        {
            get
            {
                return pageId;
            }
            private set
            {
                if (pageId == value)
                {
                    return;
                }
                pageId = value;
                RaisePropertyChanged(() => PageId);
            }
        }

        public RELOCPOINT Relocation
        {
            get
            {
                return relocation;
            }
            set
            {
                if (relocation == value)
                {
                    return;
                }
                // Every change, including one parsed from the server, is reported to the job. Job
                // must therefore be set before this setter runs.
                relocation = value;
                RaisePropertyChanged(() => Relocation);

                // notify listeners of changes to our relocation
                Job.OnPageChanged(this);
            }
        }

        /// <summary>
        /// This method should be used to set the relocation when the changes
        /// come from the user, not passively from parsing changes on the
        /// server.  It applies all required sanity checks and notifies the
        /// job to apply the changes to the server.
        /// </summary>
        /// <param name="value">Value as set by the user controls</param>
        internal void SetRelocationByUser(RELOCPOINT value)
        {
            if (Relocation == value)
            {
                return;
            }

            Relocation = value;
            // Only the user path sends the value to the server. Parse uses the plain setter, so
            // server values are not echoed back.
            Job.SetParamByUser("Relocation", value.ToString());
        }

        private RELOCPOINT relocation;

        public ImageDuplication Duplication
        {
            get
            {
                return duplication;
            }
            set
            {
                if (duplication == value)
                {
                    return;
                }
                duplication = value;
                RaisePropertyChanged(() => Duplication);
            }
        }

        /// <summary>
        /// This method should be used to set the duplication when the changes
        /// come from the user, not passively from parsing changes on the
        /// server.  It applies all required sanity checks and notifies the
        /// job to apply the changes to the server.
        /// </summary>
        /// <param name="dup">Duplication as set by the user controls</param>
        internal void SetDuplicationByUser(ImageDuplication dup)
        {
            // Copies into the existing object instead of replacing it, so the Duplication setter
            // and its change notification are not triggered here.
            Duplication.CopyFrom(dup);
            Job.SetParamByUser("Duplication", Duplication.ToString());
        }

        public Page(Job job, int pageNo)
        {
            Job = job;
            PageNo = pageNo;
            // Parse rebuilds this from the current job id and page number.
            PageId = new PageId(job.Id, pageNo);

            // The field is assigned directly so Job.OnPageChanged is not called while the page is
            // still being constructed.
            relocation = new RELOCPOINT();
            Duplication = new ImageDuplication();

            // A new page polls estimation status until the server reports it is neither estimating
            // nor waiting.
            ShouldRequestEstimationStatus = true;
        }

        private static Page dummyPage;


        public static Page DummyPage
        {
            get
            {
                // Created on first use and then shared: page 0 of the dummy job.
                if (dummyPage == null)
                {
                    dummyPage = new Page(Job.DummyJob, 0);
                }
                return dummyPage;
            }
        }

        public bool IsDummyPage
        {
            get
            {
                return Job.IsDummyJob;
            }
        }

        private static Uri dummyImage;
        internal static Uri DummyImage
        {
            get
            {
                if (dummyImage == null)
                {
                    dummyImage = new Uri("pack://application:,,,/CommonCS;component/Resources/Images/empty.png");
                }
                return dummyImage;
            }
        }

        public Uri Thumbnail32
        {
            get
            {
                return ThumbUri(32);
            }
        }

        public Uri Thumbnail128
        {
            get
            {
                return ThumbUri(128);
            }
        }

        public Uri ThumbUri(int thumbSize)
        {
            // With job id 0 or no cache directory, the placeholder image is used and no path is
            // built from the cache directory.
            if (Job.Id != 0 && Server.ImageCacheDirectory != null)
            {
                return new Uri(ThumbFileName(thumbSize), UriKind.Absolute);
            }
            return DummyImage;
        }

        public string ThumbFileName(int thumbSize)
        {
            // e.g. ../201701010155xyz.thumb128.png
            //      ../201701010244aaq-0.thumb32.png
            return Path.Combine(Server.ImageCacheDirectory, Job.IdString + (PageNo == 0 ? string.Empty : "-" + PageNo.ToInvariantString()) + ".thumb" + thumbSize + ".png");
        }

        /// <summary>
        /// Inverse of ThumbFileName: job "X", page 2 gives "X-2.thumb32.png", which parses back to
        /// (X, 2) with thumbSize 32. A name that does not match returns PageId(0, 0).
        /// </summary>
        public static PageId ThumbFileNameToPageId(string filename, ref int thumbSize)
        {
            // passed a thumb file name and returns the corresponding pageId
            PageId result = new PageId(0, 0);
            // find part after last dot, then find the file name portion before
            string name = Path.GetFileName(filename);
            if (name.IsNullOrEmpty())
            {
                return result;
            }

            List<string> match = TextUtilities.RegexMatch(Path.GetFileName(name), @"(.*)\.thumb(\d+).png");

            // Two captures are expected: the job/page part and the size digits. thumbSize is only
            // written once the name matches.
            if (match.Count != 2 || !int.TryParse(match[1], out thumbSize))
            {
                return result;
            }

            // The job id comes before the dash and the page number after it. Without a dash,
            // pageNo stays 0.
            string[] jobIDpageID = match[0].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

            // jobID
            if (jobIDpageID.Length >= 1)
            {
                result.jobId = Job.StringToId(jobIDpageID[0]);
            }

            // pageID
            if (jobIDpageID.Length >= 2)
            {
                // A page number that cannot be parsed leaves pageNo at 0.
                int.TryParse(jobIDpageID[1], out result.pageNo);
            }

            return result;
        }

        public string Suffix
        {
            get
            {
                // Selects per-page KVS keys such as "EstTime2". Page 0 uses the bare key
                // "EstTime".
                return PageNo == 0 ? string.Empty : PageNo.ToInvariantString();
            }
        }

        /// <summary>
        /// Applies server values to this page. pageNo and SelectedPage decide whether the preview
        /// is currently showing this page.
        /// </summary>
        public void Parse(KVS param, int pageNo, int SelectedPage)
        {
            PreviewVM previewVM = Server.PreviewVM;

            PageNo = pageNo;
            PageId = new PageId(Job.Id, pageNo);

            RELOCPOINT relocation = RELOCPOINT.Parse(param.GetString("Relocation"));
            if (relocation != Relocation)
            {
                Relocation = relocation;

                // The preview's relocation fields are refreshed only when it shows this page and
                // this page is the selected one.
                if (ReferenceEquals(previewVM.Page, this) && SelectedPage == pageNo)
                {
                    previewVM.NotifyPropertiesChanged(() => previewVM.RelocationInchesX,
                                                      () => previewVM.RelocationInchesY);
                }
            }

            // Always replaced by a newly parsed object, unlike the user path, which copies into
            // the existing one.
            Duplication = ImageDuplication.Parse(param.GetString("Duplication"));
            if (ReferenceEquals(previewVM.Page, this) && SelectedPage == pageNo)
            {
                // Special case : Server confirmed the duplication request we made.  We restore our pending request
                // locally, but we don't send it back to the server.  This prevents the cut/fill image duplication popup to pop-up
                if (previewVM.ShouldSendDuplicationToServer && Duplication == previewVM.FillPanelDuplication)
                {
                    previewVM.SetDuplicationFromPage(Duplication);
                    previewVM.ShouldSendDuplicationToServer = false;
                }
                else if (!previewVM.ShouldSendDuplicationToServer)
                {
                    previewVM.SetDuplicationFromPage(Duplication);
                }
            }

            // Server times are in milliseconds, and integer division truncates: 2500 ms gives 2 s.
            EstimatedTimeSec = param.GetUInt("EstTime" + Suffix) / 1000;
            String tempInfo = string.Empty;
            uint copies = 0;
            // Copies and job time are shown only when present and nonzero, one per line.
            if (param.GetUInt("Copies" + Suffix, out copies) && copies > 0)
            {
                tempInfo += transtext["Copies"] + " " + copies.ToJsonString();
            }
            uint JobTimeMillisec = 0;
            if (param.GetUInt("JobTime" + Suffix, out JobTimeMillisec) && JobTimeMillisec > 0)
            {
                tempInfo += (string.IsNullOrEmpty(tempInfo) ? string.Empty : "\n") + transtext["Job Time"] + " " + Utils.SecondsToJobTimeString(JobTimeMillisec / 1000);
            }
            // Must be read before JobTimeMillisec is reused for PausedTime below.
            LastCompletedTimeSec = JobTimeMillisec / 1000;
            Info = tempInfo;
            // store this for the job queue UI to see if it is time to show the "22 % elapsed" info
            if (param.GetUInt("PausedTime" + Suffix, out JobTimeMillisec))
            {
                // Without a PausedTime key, the previous value is kept.
                CompletedTimeAtPauseSec = JobTimeMillisec / 1000;
            }
            // Raised only after every field of the page has been updated.
            Server.ConnectedMachine.OnSelectedPageChanged();
        }

        private uint lastCompletedTimeSec;
        public uint LastCompletedTimeSec
        {
            get
            {
                return lastCompletedTimeSec;
            }
            private set
            {
                if (Equals(lastCompletedTimeSec, value))
                {
                    return;
                }
                lastCompletedTimeSec = value;
                RaisePropertyChanged(() => LastCompletedTimeSec);
            }
        }

        private uint completedTimeAtPauseSec;
        public uint CompletedTimeAtPauseSec
        {
            get
            {
                return completedTimeAtPauseSec;
            }
            private set
            {
                if (Equals(completedTimeAtPauseSec, value))
                {
                    return;
                }
                completedTimeAtPauseSec = value;
                RaisePropertyChanged(() => CompletedTimeAtPauseSec);
            }
        }

        private string info;
        public string Info
        {
            get
            {
                return info;
            }
            private set
            {
                if (String.Equals(info, value, StringComparison.Ordinal))
                {
                    return;
                }
                info = value;
                RaisePropertyChanged(() => Info);
            }
        }

        private bool isEstimating;
        public bool IsEstimating
        {
            get
            {
                return isEstimating;
            }
            private set
            {
                if (Equals(isEstimating, value))
                {
                    return;
                }
                isEstimating = value;
                RaisePropertyChanged(() => EstimateButtonText);
                RaisePropertyChanged(() => EstimateButtonForeground);
                RaisePropertyChanged(() => EstimateButtonBackground);
                RaisePropertyChanged(() => IsEstimating);
            }
        }

        private bool isWaiting;
        public bool IsWaiting
        {
            get
            {
                return isWaiting;
            }
            private set
            {
                if (Equals(isWaiting, value))
                {
                    return;
                }
                isWaiting = value;
                RaisePropertyChanged(() => EstimateButtonText);
                RaisePropertyChanged(() => EstimateButtonForeground);
                RaisePropertyChanged(() => EstimateButtonBackground);
                RaisePropertyChanged(() => IsWaiting);
            }
        }

        private bool shouldRequestEstimationStatus;
        public bool ShouldRequestEstimationStatus
        {
            get
            {
                return shouldRequestEstimationStatus;
            }
            set
            {
                if (Equals(shouldRequestEstimationStatus, value))
                {
                    return;
                }
                shouldRequestEstimationStatus = value;
                RaisePropertyChanged(() => ShouldRequestEstimationStatus);
            }
        }

        private double estimationProgress;
        public double EstimationProgress
        {
            get
            {
                return estimationProgress;
            }
            private set
            {
                if (Equals(estimationProgress, value))
                {
                    return;
                }
                estimationProgress = value;
                RaisePropertyChanged(() => EstimationProgressPercentsString);
                RaisePropertyChanged(() => EstimationProgress);
            }
        }

        public string EstimationProgressPercentsString
        {
            get
            {
                // Rounded up: a progress of 0.421 shows "43 %", and 0 shows "0 %".
                return ((int)Math.Ceiling(EstimationProgress * 100)).ToInvariantString() + " %";
            }
        }

        private uint estimatedTimeSec;
        public uint EstimatedTimeSec
        {
            get
            {
                return estimatedTimeSec;
            }
            private set
            {
                if (Equals(estimatedTimeSec, value))
                {
                    return;
                }
                estimatedTimeSec = value;
                RaisePropertyChanged(() => EstimatedTimeString);
                RaisePropertyChanged(() => EstimatedTimeSec);
            }
        }

        public string EstimatedTimeString
        {
            get
            {
                return Utils.SecondsToJobTimeString(EstimatedTimeSec);
            }
        }

        private string estimateStatusString;
        public string EstimateStatusString
        {
            get
            {
                return estimateStatusString;
            }
            private set
            {
                if (String.Equals(estimateStatusString, value, StringComparison.Ordinal))
                {
                    return;
                }
                estimateStatusString = value;
                RaisePropertyChanged(() => EstimateStatusString);
            }
        }

        public string EstimateButtonText
        {
            get
            {
                // While estimating or waiting, the button becomes Cancel and its colours swap.
                return (IsEstimating || IsWaiting) ? transtext["Cancel"] : transtext["Estimate"];
            }
        }

        public string EstimateButtonForeground
        {
            get
            {
                return (IsEstimating || IsWaiting) ? Application.Current.Resources["RedGradientBkg"].ToString() : "White";
            }
        }

        public string EstimateButtonBackground
        {
            get
            {
                return (IsEstimating || IsWaiting) ? "White" : Application.Current.Resources["RedGradientBkg"].ToString();
            }
        }

        internal void ProcessEstimateClick()
        {
            // The same button cancels an estimate that is running or queued.
            if (IsEstimating || IsWaiting)
            {
                Server.CancelEstimate(PageId);
            }
            else
            {
                Server.EstimatePage(PageId);
                // Starts polling for status after asking for an estimate.
                ShouldRequestEstimationStatus = true;
            }
        }

        public void SetEstimationInfo(KVS kvs)
        {
            string status = string.Empty;

            // Without a status key nothing changes, including the polling flag.
            if (!kvs.GetString("status", out status))
            {
                return;
            }

            double progress = 0;
            kvs.GetDouble("progress", out progress);
            EstimationProgress = progress;

            double estimateMs = 0;
            kvs.GetDouble("timeEstimateMS", out estimateMs);

            int queuePosition = 0;
            kvs.GetInt("queuePosition", out queuePosition);

            // Any other status clears both flags and so stops polling.
            IsEstimating = status == "estimating";
            IsWaiting = status == "waiting";

            // Keep asking the server for an update only while it is estimating or waiting
            ShouldRequestEstimationStatus = IsEstimating || IsWaiting;

            // Server can indicate weird values, we want to negate them
            EstimationProgress = IsEstimating ? progress : 0;
            // Cast before dividing: 2500.7 ms becomes 2500, then 2 s.
            EstimatedTimeSec = (uint)estimateMs / 1000;
            // The queue position is shown only while waiting.
            EstimateStatusString = IsWaiting ? transtext["job is in estimator queue at position"] + " " + queuePosition : string.Empty;
        }

        private int previewDownloadCounter;
        public int PreviewDownloadCounter
        {
            get
            {
                return previewDownloadCounter;
            }
            set
            {
                if (previewDownloadCounter == value)
                {
                    return;
                }
                // Clamped at zero. LoadingText is shown while the counter is above zero.
                previewDownloadCounter = Math.Max(0, value);
                RaisePropertyChanged(() => LoadingText);
                RaisePropertyChanged(() => PreviewDownloadCounter);
            }
        }

        public string LoadingText
        {
            get
            {
                return PreviewDownloadCounter > 0 ? transtext["Loading..."] : "";
            }
        }

        // given a filename with a size attriubte (e.g. preview1926.png) returns the size given (e.g 1926)
        public static int SizeFromFileName(string filename)
        {
            // Two captures are expected: the prefix word and the digits. "preview.png" has no
            // digits and gives 0.
            List<string> match = TextUtilities.RegexMatch(filename, regexSizeFromFilename);
            if (match.Count != 2)
            {
                return 0;
            }

            int result = 0;
            int.TryParse(match[1], out result);
            return result;

        }

        // returns the prefix used when save preview files, not including any size info e.g. 201701010313aca-1.preview
        public string PreviewFilePrefix()
        {
            // Size and extension are appended later, e.g. job "X" page 1 gives "X-1.preview", then
            // "X-1.preview1926.png".
            return Job.IdString + (PageNo == 0 ? string.Empty : "-" + PageNo) + ".preview"; ;
        }

        // return the stored preview information from the user's machine
        public string PreviewInfoFileName()
        {
            return Path.Combine(Server.ImageCacheDirectory, PreviewFilePrefix() + ".info");
        }

        // Save the preview information if the service returned sane results
        private bool SavePreviewInfo(List<KVS> list, PreviewVM previewVM)
        {
            // The preview info is the first entry with a "W" key. A width of 0 means there is no
            // usable preview, and nothing is written.
            KVS kvs = list.FirstOrDefault(kvs1 => kvs1.ContainsKey("W"));
            //  check for the minimal required fields
            if (kvs == null || kvs.GetDouble("W") == 0)
            {
                return false;
            }

            // Replaces any info file saved earlier for this page.
            File.WriteAllText(PreviewInfoFileName(), kvs.ToJSON());
            // if we are looking at this page right now, read the preview information since we downloaded some
            if (previewVM.Page.PageId == PageId)
            {
                previewVM.ReadPreviewInfo();
            }
            return true;
        }

        // given a preview file name on the server, dowloads down that preview file one megabyte at a time
        private void DownloadPreviewFile(KVS kvs, Server server, bool force)
        {
            string serverFileName;
            // A missing or null File value is an error for this entry.
            if (!kvs.TryGetValue("File", out serverFileName) || serverFileName == null)
            {
                throw new UserException("File parameter not returned by service");
            }

            // sanity check to ensure the file is one of those preview files
            // (this shouldn't be needed but lets be careful)
            if (!serverFileName.Contains(".preview"))
            {
                return;
            }

            // flag from the server that the file is generated locally rather than per model
            kvs.GetBool("Local");

            // size in bytes of the preview file on the server
            int fileSize = kvs.GetInt("FileSize");

            // image size given in the file name (e.g. preview1926.png)
            int neededFileSize = SizeFromFileName(serverFileName);

            // minimum size, skip tiny things like "no preview available"
            if (neededFileSize < 1024)
            {
                return;
            }

            // The local name is the page prefix, the size from the server name and the server's
            // extension, so GetAllPreviewsForPage finds it by prefix.
            string clientFileName = Path.Combine(server.ImageCacheDirectory, PreviewFilePrefix() + neededFileSize.ToInvariantString() + Path.GetExtension(serverFileName));
            // don't bother reading if we already have this file
            if (File.Exists(clientFileName))
            {
                if (force)
                {
                    // forcing, delete file and download again
                    File.Delete(clientFileName);
                }
                else
                {
                    return;
                }
            }

            // create our empty file with the correct name
            File.Create(clientFileName).Dispose();

            // Preview info is fetched first. Chunks are requested only if that info was saved.
            server.GetPreviewDownloader().AddMsgString("GetPreviewInfo&" + PageId.ToUrlString(), delegate(string reply)
            {
                var list = Server.StringToKvsList(reply);

                if (list == null)
                {
                    return;
                }

                if (!SavePreviewInfo(list, server.PreviewVM))
                {
                    return;
                }

                int toDownload = fileSize;

                // download in one megabyte chunks
                const int chunkMegs = 1024 * 1024;

                // One request per megabyte offset: a 2.5 MB file gives offsets 0, 1 MB and 2 MB,
                // each asking for a full megabyte.
                for (int offset = 0; offset < fileSize; offset += chunkMegs)
                {
                    PreviewDownloadCounter++;
                    try
                    {
                        server.GetPreviewDownloader().AddPostMsgData("GetPreviewFileChunk" + "&offset=" + offset.ToInvariantString() + "&chunksize=" + chunkMegs.ToInvariantString()
                        // data: UTF-8 encoded server path to our preview file
                        , Encoding.UTF8.GetBytes(serverFileName)
                        // got the reply back with some data
                        , delegate(byte[] bytes)
                        {
                            if (bytes.IsNullOrEmpty())
                            {
                                // no reply : force preview to refresh now from whatever partial downloads we have
                                server.PreviewVM.ShouldRecomputePreviewUri = true;
                                return;
                            }

                            u.TrySilent("writing preview", delegate()
                            {
                                // Each chunk is appended at the end of the file. FileShare.Read
                                // lets the preview read the partial file in the meantime.
                                using (FileStream file = File.Open(clientFileName, FileMode.Append, FileAccess.Write, FileShare.Read))
                                {
                                    cu.Trace("Writing " + bytes.Length + " to " + clientFileName + " source " + serverFileName);
                                    cu.Write(file, bytes);
                                }
                            });
                            // Counts down from FileSize. The preview is refreshed when it reaches
                            // exactly zero.
                            toDownload -= bytes.Length;
                            if (toDownload == 0)
                            {
                                // this was the last download : force preview to refresh now from whatever partial downloads we have
                                server.PreviewVM.ShouldRecomputePreviewUri = true;
                            }
                        }, null);
                    }
                    finally
                    {
                        PreviewDownloadCounter--;
                    }
                }
            }, null);
        }

        // return full path to all preview files we have for this job
        public static IEnumerable<string> GetAllPreviewsForPage(string filePrefix, string ImageCacheDirectory)
        {
            // Matches every size of both png and bmp previews that share the prefix.
            return Directory.EnumerateFiles(ImageCacheDirectory, filePrefix + "*.png")
                            .Concat(Directory.EnumerateFiles(ImageCacheDirectory, filePrefix + "*.bmp"));
        }


        public void DownloadPreviews(Server server, bool force)
        {
            // There is nothing to fetch for the dummy job or without a connection.
            if (Job.IsDummyJob || !server.IsConnected)
            {
                return;
            }

            // request the various previews for this page
            string msg = "PreviewMR&" + PageId.ToUrlString() + (force ? "&Force=true" : "");

            PreviewDownloadCounter++;
            try
            {
                server.GetPreviewDownloader().AddMsgString(msg, delegate(string reply)
                {
                    List<KVS> list = Server.StringToKvsList(reply);

                    if (list == null)
                    {
                        return;
                    }

                    // check for error : if negative number of largest dimension, in service this is "no extents"
                    // will get this if shape is too big for laser, for example
                    SavePreviewInfo(list, server.PreviewVM);

                    // Only entries naming a .preview file are downloaded. DownloadPreviewFile
                    // checks this again.
                    var previewKvs = list.Where(kvs => kvs.ContainsKey("File") && kvs["File"].Contains(".preview"));

                    // download all the preview files paralleization will be controlled in the Server module

                    int previewCount = previewKvs.Count();

                    cu.Trace("Downloading " + previewCount + " previews");

                    foreach (KVS kvs1 in previewKvs)
                    {
                        // Captured by the delegate, so each call works on its own entry.
                        var currentKvs = kvs1;

                        u.TrySilent("Downloading preview", delegate()
                        {
                            DownloadPreviewFile(currentKvs, server, force);
                        });
                    }
                }, null);
            }
            finally
            {
                PreviewDownloadCounter--;
            }
        }

        // for reading the size literial from the filename (e.g. preview1926.png returns 1926
        private static readonly Regex regexSizeFromFilename = new Regex(@"(thumb|preview)([0-9]*)\.");
    }
}
