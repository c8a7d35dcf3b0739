/*
 * Keeps the application's list of print jobs, a filtered copy that the view shows, and the
 * selected job, and manages the on-disk image cache behind job previews. FilterJobs rebuilds
 * FilteredJobs from Jobs whenever the search text changes. A CollectionChanged handler on
 * FilteredJobs keeps SelectedJob pointing at a visible job, and selecting a job pushes its
 * selected page to the Server. Cache cleanup runs once at construction and then every ten minutes,
 * and can also remove files for jobs no longer in Jobs. Edited printer parameters are gathered per
 * job by AddModifiedParam and handed out in one batch by CheckAndResetDirty after 300 ms of quiet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using CommonCS;
using Control.View.Dialogs;
using GongSolutions.Wpf.DragDrop;

namespace Control.ViewModel
{
    public class PrintQueue : ViewModelBaseApp, IDropTarget
    {
        /// <summary>
        /// Started in the constructor with a ten-minute interval; each tick runs the size-based
        /// cache trim.
        /// </summary>
        private readonly DispatcherTimer cacheCleanupTimer;

        public ObservableCollection<Job> Jobs
        {
            get { return jobs; }
            private set
            {
                if (jobs == value) return;
                jobs = value;
                RaisePropertyChanged(() => Jobs);
            }
        }
        ObservableCollection<Job> jobs;

        public ObservableCollection<Job> FilteredJobs
        {
            get { return filteredJobs; }
            private set
            {
                if (filteredJobs == value) return;
                filteredJobs = value;
                RaisePropertyChanged(() => FilteredJobs);
            }
        }
        ObservableCollection<Job> filteredJobs;

        public Job SelectedJob
        {
            get { return selectedJob; }
            set
            {
                if (selectedJob == value) return;

                // Null is ignored so the selection is never cleared; the empty state is
                // Job.DummyJob instead, which is also the initial value.
                if (value == null)
                {
                    return;
                }

                if (selectedJob == value) return;
                selectedJob = value;
                RaisePropertyChanged(() => SelectedJob);
                // Send Printer updated Page Settings whether it's a Single page job or Multi
                Server.OnPageChanged(selectedJob.SelectedPage);
                // Refreshes the newly selected job's estimator indexes against the currently
                // connected machine.
                selectedJob.UpdateSelectedEstimatorIndexes(Server.ConnectedMachine);
            }
        }

        Job selectedJob = Job.DummyJob;

        public int ThumbScrollIndex
        {
            get { return thumbScrollIndex; }
            set
            {
                if (Equals(thumbScrollIndex, value)) return;
                thumbScrollIndex = value;
                RaisePropertyChanged(() => ThumbScrollIndex);
            }
        }
        int thumbScrollIndex;

        string searchText = string.Empty;

        /// <summary>
        /// Restarted by every AddModifiedParam; CheckAndResetDirty reads it to wait until edits
        /// have paused.
        /// </summary>
        private readonly Stopwatch sinceLastModified = new Stopwatch();
        /// <summary>
        /// Pending parameter edits keyed by job id; each entry holds that job's changed key/value
        /// pairs plus the page number under "Page".
        /// </summary>
        private readonly Dictionary<uint, KVS> DirtyParams = new Dictionary<uint, KVS>();

        public PrintQueue(Server server) : base (server)
        {
            #region Design time support
            // Both collections exist before the CollectionChanged handler is attached, so
            // design-time filtering below runs without the selection logic.
            Jobs = new ObservableCollection<Job>();
            FilteredJobs = new ObservableCollection<Job>();
			// THIS IS FOR DESIGN-TIME ONLY!
			if (App.IsInDesignMode)
			{
				for (int i = 0; i < 10; i++)
				{
					Jobs.Add(Job.MakeSample(i));
				}
                Jobs.Add(new Job(Server.OnPageChanged) { Id = (uint)((4 << 10) + 14), Name = "Job 10" });
                FilterJobs();
            }
            #endregion
            // Keeps SelectedJob on a visible job: DummyJob when the list is empty, the first job
            // when nothing real was selected, and a neighbour when the selected job leaves the
            // list.
            FilteredJobs.CollectionChanged += (sender, args) =>
            {
                if (!FilteredJobs.Any())
                {
                    SelectedJob = Job.DummyJob;
                    return;
                }
                if (SelectedJob.IsDummyJob)
                {
                    SelectedJob = FilteredJobs.First();
                    return;
                }
                // Only removals, replacements and resets can take the selected job out of view;
                // additions need no action here.
                if (args.Action != NotifyCollectionChangedAction.Remove && args.Action != NotifyCollectionChangedAction.Replace && args.Action != NotifyCollectionChangedAction.Reset) return;
                // Continue only if the selected job was among the removed items and is not still
                // present elsewhere in the list.
                if (args.OldItems == null || !args.OldItems.Contains(SelectedJob) || FilteredJobs.Contains(SelectedJob)) return;
                var oldIndex = args.OldStartingIndex;
                // Picks the job that slid into the old position, or the last one if the removed
                // job was at the end. Example: three jobs with index 2 selected and removed leaves
                // Count 2, and oldIndex 2 >= 2 selects Last.
                SelectedJob = oldIndex >= FilteredJobs.Count() ? FilteredJobs.Last() : FilteredJobs[oldIndex];
            };
            // Runs one trim immediately; the timer then repeats it on the dispatcher thread that
            // created it.
            DeleteOldBigFilesIfNeeded();
            cacheCleanupTimer = new DispatcherTimer();
            cacheCleanupTimer.Interval = TimeSpan.FromMinutes(10);
            cacheCleanupTimer.Tick += (sender, args) => DeleteOldBigFilesIfNeeded();
            cacheCleanupTimer.Start();
       }

        /// <summary>
        /// Edits FilteredJobs in place rather than replacing it, so the bound view and the
        /// CollectionChanged handler see single adds, inserts, replacements and removals. i is the
        /// next slot in FilteredJobs and j walks Jobs, so matches keep the order of Jobs.
        /// </summary>
        internal void FilterJobs()
        {
            // Restored at the end so any change to the scroll position made while the list is
            // being edited is undone.
            var oldScrollIndex = ThumbScrollIndex;
            var lowerCaseText = searchText.ToLower();
            int i = 0;
            for (int j = 0; j < Jobs.Count; j++)
            {
                var job = Jobs[j];
                if (!job.Match(lowerCaseText)) continue;

                // Inserting in the middle? This happens when we get a message to fill thumbnails from the printer. Unlike metadata, this doesn't trigger
                // reloading whole list of Jobs.
                 if (i >= FilteredJobs.Count)
                {
                    FilteredJobs.Add(job);
                }
                 else if (FilteredJobs[i] != job)
                 {
                     // When the job already in slot i is the next job in Jobs, the current job was
                     // added just before it and is inserted; otherwise the slot is overwritten.
                     // Example: FilteredJobs A, C and Jobs A, B, C: at i=1 the slot holds C, which
                     // is Jobs[2], so B is inserted.
                     if (i < FilteredJobs.Count && j < Jobs.Count - 1 && FilteredJobs[i] == Jobs[j + 1])
                     {
                         FilteredJobs.Insert(i, job);
                     }
                     else
                     {
                         FilteredJobs[i] = job;
                     }
                 }
                // Index counts from the end of Jobs: with 5 jobs the first gets 4 and the last
                // gets 0. Only matching jobs get it updated.
                job.Index = Jobs.Count - j - 1;
                i++;
            }
            // Drops leftover entries from the end once every match has been placed.
            while (FilteredJobs.Count > i)
            {
                FilteredJobs.RemoveAt(FilteredJobs.Count - 1);
            }
            ThumbScrollIndex = oldScrollIndex;
        }

        /// <summary>
        /// Deletes preview PNGs and .info files from the image cache directory; other PNGs and all
        /// BMPs are left in place.
        /// </summary>
        internal void ClearPreviewCache()
        {
            u.TrySilent("Deleting image preview cache files", () =>
            {
                DeleteThoseFiles(Server.ImageCacheDirectory, "*preview*.png");
                DeleteThoseFiles(Server.ImageCacheDirectory, "*.info");
            });
        }

        /// <summary>
        /// Each file is deleted separately, and deleted is incremented only after File.Delete
        /// returns, so the traced count covers completed deletions.
        /// </summary>
        private void DeleteThoseFiles(string directory, string pattern)
        {
            var i = Directory.GetFiles(directory, pattern);
            var deleted = 0;
            foreach (var file in i)
            {
                var basefilename = Path.GetFileNameWithoutExtension(file);
                if (basefilename == null) continue;
                var file1 = file;
                u.TrySilent("deleting file " + basefilename, () =>
                {
                    File.Delete(file1);
                    deleted++;
                });
            }
            if (deleted > 0)
                cu.Trace("Deleted " + deleted + " image files");
        }

        internal void DeleteCachedFilesNotInQueue()
        {
            DeletePreviewFiles(false);
        }

        internal void DeleteOldBigFilesIfNeeded()
        {
            DeletePreviewFiles(true);
        }

        /// <summary>
        /// With OldBigFiles false, deletes every cached PNG or BMP whose name does not resolve to a
        /// job in Jobs. With it true, only names starting with "Preview" are looked at: their sizes
        /// are summed, those unused for over an hour become candidates, and candidates are deleted
        /// only when the total exceeds 2 GiB.
        /// </summary>
        private void DeletePreviewFiles(bool OldBigFiles)
        {
            u.TrySilent("Deleting preview cache files", () =>
            {
                var pngs = Directory.GetFiles(Server.ImageCacheDirectory, "*.png");
                var bmps = Directory.GetFiles(Server.ImageCacheDirectory, "*.bmp");
                var files = pngs.Concat(bmps);
                var deleted = 0;
                var sizeAgeName = new List<FileInfo1>(files.Count());
                long totalSize = 0;
                foreach (var file in files)
                {
                    var file1 = file;
                    var basefilename = Path.GetFileNameWithoutExtension(file1);
                    if (basefilename == null) continue;
                    u.TrySilent("Checking file " + basefilename, () =>
                    {
                        if (!OldBigFiles)
                        {
                            var jobidStr = string.Empty;
                            if (basefilename.Contains(".thumb") || basefilename.Contains(".preview"))
                            {
                                // For thumb or preview names the job id is the leading run before
                                // the first '.', '-' or '='; for names like "Preview&JobId=12&..."
                                // it is the text after the prefix up to the next '&', here "12".
                                jobidStr = new string(basefilename.TakeWhile(ch => ch != '.' && ch != '-' && ch != '=').ToArray());
                            }
                            else if (basefilename.StartsWith("Preview&JobId="))
                            {
                                jobidStr = new string(basefilename.Skip("Preview&JobId=".Length).TakeWhile(ch => ch != '&').ToArray());
                            }
                            var jobId = Job.StringToId(jobidStr);
                            // The file is kept only when the parsed id is non-zero and some job in
                            // Jobs has it; otherwise it is removed.
                            if (jobId != 0 && Jobs.Any(job => job.Id == jobId)) return;
                            File.Delete(file1);
                            deleted++;
                        }
                        else if (basefilename.StartsWith("Preview"))
                        {
                            var finfo = new FileInfo(file1);
                            // Age runs from the later of last access and last write, so a file
                            // read recently counts as young.
                            var time = finfo.LastAccessTime > finfo.LastWriteTime ? finfo.LastAccessTime : finfo.LastWriteTime;
                            var timeoldhours = (DateTime.Now - time).TotalHours;
                            // Files used within the last hour are never candidates but still count
                            // toward totalSize, so the trim can end above 1 GiB.
                            if (timeoldhours > 1)
                            {
                                sizeAgeName.Add(new FileInfo1 { ageHours = timeoldhours, size = finfo.Length, filename = file1 });
                            }
                            totalSize += finfo.Length;
                        }
                    });
                }
                if (OldBigFiles && totalSize > 2048L * 1024L * 1024L)
                {
                    // Sort bigger, older files to end of list, delete them first.
                    sizeAgeName.Sort((info1, info2) =>
                    {
                        // Penalty is hours times bytes, and the comparer returns -1 for the larger
                        // penalty, so the largest penalties come first and go first. Example: a
                        // 100 MB file 3 hours old (300) sorts ahead of a 20 MB file 10 hours old
                        // (200).
                        var penalty1 = info1.ageHours * info1.size;
                        var penalty2 = info2.ageHours * info2.size;
                        if (penalty1 < penalty2) return 1;
                        if (penalty1 > penalty2) return -1;
                        return 0;
                    });
                    u.TrySilent("Cleaning cache", () =>
                    {
                        foreach (var info1 in sizeAgeName)
                        {
                            // Stops once the running total is under 1 GiB. Example: 2.1 GiB with
                            // three 0.6 GiB candidates deletes two (2.1, 1.5, 0.9) and keeps the
                            // third.
                            if (totalSize < 1024L * 1024L * 1024L)
                            {
                                break;
                            }
                            File.Delete(info1.filename);
                            totalSize -= info1.size;
                            deleted++;
                        }
                    });
                }
                if (deleted > 0)
                    cu.Trace("Deleted " + deleted + " image files");
            });
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                // Each change re-runs FilterJobs at once; SearchTextIsEmpty is raised too because
                // it is derived from this value.
                if (value == searchText) return;
                searchText = value;
                RaisePropertyChanged(() => SearchTextIsEmpty);
                RaisePropertyChanged(() => SearchText);
                FilterJobs();
            }
        }

        public bool SearchTextIsEmpty { get { return string.IsNullOrEmpty(SearchText); } }

        public void DragOver(IDropInfo dropInfo)
        {
            // Uses the library's default drag feedback; only the drop itself is custom.
            GongSolutions.Wpf.DragDrop.DragDrop.DefaultDropHandler.DragOver(dropInfo);
        }

        public async void Drop(IDropInfo dropInfo)
        {
            // Jobs is not reordered here; the dragged jobs and the target index are passed to
            // Server.MoveJobsAsync.
            var insertIndex = dropInfo.InsertIndex;
            var sourceJobs = dropInfo.DragInfo.SourceItems.Cast<Job>();
            await Server.MoveJobsAsync(sourceJobs, insertIndex);
        }

        internal Job FindJob(uint jobId)
        {
            return Jobs.FirstOrDefault(job => job.Id == jobId);
        }

        internal void SelectPage(PageId pageId)
        {
            var job = FindJob(pageId.jobId);
            // Unknown jobs and page numbers past the job's page count are ignored; otherwise the
            // job is selected first so SelectedPageIndex is set on the newly selected job.
            if (job != null && pageId.pageNo < job.Pages.Count)
            {
                SelectedJob = job;
                SelectedJob.SelectedPageIndex = pageId.pageNo;
            }
        }
        internal Page FindPage(PageId pageId)
        {
            // Returns null for a null id, an unknown job or an out-of-range page number, so
            // callers must check the result.
            if (pageId == null) return null;

            var job = Jobs.FirstOrDefault(j => j.Id == pageId.jobId);
            if (job == null) return null;

            if (pageId.pageNo >= job.Pages.Count) return null;

            return job.Pages[pageId.pageNo];
        }

        /// <summary>
        /// When we have finished changing many printer settings, send any modified parameters to the printer. For example, we want
        /// to send new Print Ratio to printer as the user is closing the edit box, rather than sending a version for every character they've typed.
        /// </summary>
        /// <param name="paramsToSend"></param>
        /// <returns>true if we have params to send</returns>
        internal bool CheckAndResetDirty(out Dictionary<uint, KVS> paramsToSend)
        {
            paramsToSend = null;
            // Returns false while nothing is pending or the last edit is at most 300 ms old.
            // Example: edits at t=0 and t=200 ms are both sent by the first call made after t=500
            // ms, as one batch.
            if (!DirtyParams.Any() || sinceLastModified.ElapsedMilliseconds <= 300)
            {
                return false;
            }
            // Copied out and cleared together so edits arriving later start a new batch.
            paramsToSend = new Dictionary<uint, KVS>(DirtyParams);
            DirtyParams.Clear();
            return true;
        }

        internal void AddModifiedParam(uint jobId, string key, string value, int pageNum)
        {
            // Restarting here pushes back the 300 ms wait with every edit.
            sinceLastModified.Restart();
            // A later edit to the same key of the same job overwrites the earlier value, so only
            // the latest is sent.
            DirtyParams.GetOrAdd(jobId)[key] = value;
            // Also add the page number along. If new params come along, we will know which page this crop applies to.
            DirtyParams.GetOrAdd(jobId)["Page"] = pageNum.ToInvariantString();
        }

        /// <summary>
        /// Candidate record for the size-based trim: bytes, age in hours and full path.
        /// </summary>
        private class FileInfo1
        {
            public long size;
            public double ageHours;
            public string filename;
        }
    }
}
