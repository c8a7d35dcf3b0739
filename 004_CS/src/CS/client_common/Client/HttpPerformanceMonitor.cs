/*
 * Collects per-request timing for HTTP calls and writes a text summary grouped by interface and by
 * command. StartRequest registers a message ID with a running Stopwatch and bumps the request
 * count for its interface and for its command. One of the four Record methods later closes that
 * ID, adding the elapsed milliseconds to both groups under the matching outcome. LogSummary first
 * marks IDs that were never closed, then writes every group to a fixed file. A single lock guards
 * all three dictionaries, so calls may come from different threads in any order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace CommonCS
{
    public class HttpPerformanceMonitor
    {
        public HttpPerformanceMonitor()
        {
            outstandingRequests = new Dictionary<uint, RequestInfo>();
            commandStatistics = new Dictionary<string, Statistics>();
            interfaceStatistics = new Dictionary<string, Statistics>();
            locker = new object();
        }

        /// <summary>
        /// Per-request bookkeeping kept only while the request is outstanding; Command holds the
        /// text before the first '&amp;', not the full command string.
        /// </summary>
        class RequestInfo
        {
            public string InterfaceDescription;
            public string Command;
            public Stopwatch Watch;
        }

        /// <summary>
        /// Keyed by message ID; an entry exists from StartRequest until the first Record call for
        /// that ID removes it.
        /// </summary>
        readonly Dictionary<uint, RequestInfo> outstandingRequests;

        /// <summary>
        /// Taken by every method that touches outstandingRequests, commandStatistics or
        /// interfaceStatistics, including the Statistics objects stored in them.
        /// </summary>
        readonly object locker;

        /// <summary>
        /// Count grows when a request starts, while the outcome counters grow only when it
        /// completes. Total, Min and Max cover all four outcomes together. Each times list holds
        /// one elapsed value per event, in completion order.
        /// </summary>
        class Statistics
        {
            public UInt32 Count;
            public Int64 TotalElapsedMilliseconds;
            public Int64 MaxElapsedMilliseconds;
            public Int64 MinElapsedMilliseconds;

            public UInt32 Responses;
            public readonly List<Int64> ResponseTimes;

            public UInt32 Cancellations;
            public readonly List<Int64> CancellationTimes;

            public UInt32 Errors;
            public readonly List<Int64> ErrorTimes;

            public UInt32 Exceptions;
            public readonly List<Int64> ExceptionTimes;

            /// <summary>
            /// Filled in only by FindNeverCompleted at summary time, not while requests run.
            /// </summary>
            public UInt32 NeverCompleted;

            public Statistics()
            {
                ResponseTimes = new List<long>();
                CancellationTimes = new List<long>();
                ErrorTimes = new List<long>();
                ExceptionTimes = new List<long>();
            }
        }

        /// <summary>
        /// The same request is counted in both maps: once under its trimmed command and once under
        /// its interface description.
        /// </summary>
        readonly Dictionary<string, Statistics> commandStatistics;
        readonly Dictionary<string, Statistics> interfaceStatistics;

        /// <summary>
        /// Passed by the Record methods to RecordInfo, which tells the outcomes apart by string
        /// equality against these values.
        /// </summary>
        private const string cancelled = "cancelled";
        private const string errorOccurred = "error occurred";
        private const string exceptionOcurred = "exception occurred";
        private const string responseReceived = "response received";

        /// <summary>
        /// Trimming runs before the lock; a null command fails at IndexOf and a null interface
        /// description fails as a dictionary key.
        /// </summary>
        public void StartRequest(string interfaceDescription, UInt32 messageID, string command)
        {
            var watch = new Stopwatch();
            var requestInfo = new RequestInfo();
            requestInfo.InterfaceDescription = interfaceDescription;
            requestInfo.Watch = watch;

            // For example, "getItems&page=2" is counted under "getItems", so requests that differ
            // only in their parameters share one statistics entry.
            int ampersandIndex = command.IndexOf('&');
            requestInfo.Command = ampersandIndex == -1 ? command : command.Substring(0, ampersandIndex);

            lock (locker)
            {
                // Reusing a message ID that is still outstanding replaces the earlier entry, and
                // that earlier request is never timed, although its Count increment remains.
                outstandingRequests[messageID] = requestInfo;
                requestInfo.Watch.Start();

                Statistics s;
                if (!commandStatistics.TryGetValue(requestInfo.Command, out s))
                {
                    s = new Statistics();
                    commandStatistics[requestInfo.Command] = s;
                }
                ++s.Count;

                Statistics si;
                if (!interfaceStatistics.TryGetValue(requestInfo.InterfaceDescription, out si))
                {
                    si = new Statistics();
                    interfaceStatistics[requestInfo.InterfaceDescription] = si;
                }
                ++si.Count;
            }
        }

        /// <summary>
        /// Shared completion path for the four public Record methods: it reads the elapsed time
        /// once and applies it to the command group and the interface group alike.
        /// </summary>
        private void RecordInfo(uint messageID, string eventDescription)
        {
            RequestInfo requestInfo;
            lock (locker)
            {
                // An ID that was never started, or that was already completed, is ignored; only
                // the first outcome recorded for a request counts.
                if (!outstandingRequests.TryGetValue(messageID, out requestInfo))
                {
                    return;
                }

                var milliseconds = requestInfo.Watch.ElapsedMilliseconds;

                Statistics s;
                if (!commandStatistics.TryGetValue(requestInfo.Command, out s))
                {
                    s = new Statistics();
                    commandStatistics[requestInfo.Command] = s;
                }
                // Checked before any counter is incremented, so the first completion sets Min
                // directly instead of comparing with the initial 0. For example, completions of
                // 120 then 80 ms give Min 120 and then 80.
                bool firstForCommand = s.Responses + s.Cancellations + s.Errors + s.Exceptions == 0;
                s.TotalElapsedMilliseconds += milliseconds;
                s.MinElapsedMilliseconds = firstForCommand ? milliseconds : Math.Min(s.MinElapsedMilliseconds, milliseconds);
                // Max needs no first-time check because it starts at 0 and elapsed times are never
                // negative.
                s.MaxElapsedMilliseconds = Math.Max(s.MaxElapsedMilliseconds, milliseconds);
                // Only the four constants reach this method, so exactly one branch runs. Total,
                // Min and Max are updated above regardless of the outcome.
                if (eventDescription == cancelled)
                {
                    ++s.Cancellations;
                    s.CancellationTimes.Add(milliseconds);
                }
                else if (eventDescription == errorOccurred)
                {
                    ++s.Errors;
                    s.ErrorTimes.Add(milliseconds);
                }
                else if (eventDescription == responseReceived)
                {
                    ++s.Responses;
                    s.ResponseTimes.Add(milliseconds);
                }
                else if (eventDescription == exceptionOcurred)
                {
                    ++s.Exceptions;
                    s.ExceptionTimes.Add(milliseconds);
                }

                Statistics si;
                if (!interfaceStatistics.TryGetValue(requestInfo.InterfaceDescription, out si))
                {
                    si = new Statistics();
                    interfaceStatistics[requestInfo.InterfaceDescription] = si;
                }
                // Same first-completion rule as for the command group, tracked separately because
                // one interface spans many commands.
                bool firstForInterface = si.Responses + si.Cancellations + si.Errors + si.Exceptions == 0;
                si.TotalElapsedMilliseconds += milliseconds;
                si.MinElapsedMilliseconds = firstForInterface ? milliseconds : Math.Min(si.MinElapsedMilliseconds, milliseconds);
                si.MaxElapsedMilliseconds = Math.Max(si.MaxElapsedMilliseconds, milliseconds);
                if (eventDescription == cancelled)
                {
                    ++si.Cancellations;
                    si.CancellationTimes.Add(milliseconds);
                }
                else if (eventDescription == errorOccurred)
                {
                    ++si.Errors;
                    si.ErrorTimes.Add(milliseconds);
                }
                else if (eventDescription == responseReceived)
                {
                    ++si.Responses;
                    si.ResponseTimes.Add(milliseconds);
                }
                else if (eventDescription == exceptionOcurred)
                {
                    ++si.Exceptions;
                    si.ExceptionTimes.Add(milliseconds);
                }

                // Removing the entry makes later Record calls for this ID no-ops. It also keeps
                // this request out of the never-completed count.
                outstandingRequests.Remove(messageID);
            }
        }

        /// <summary>
        /// The four Record methods differ only in the outcome constant they pass to RecordInfo.
        /// </summary>
        public void RecordCancellation(uint messageID)
        {
            RecordInfo(messageID, cancelled);
        }

        public void RecordError(uint messageID)
        {
            RecordInfo(messageID, errorOccurred);
        }

        public void RecordReceived(uint messageID)
        {
            RecordInfo(messageID, responseReceived);
        }

        public void RecordException(uint messageID)
        {
            RecordInfo(messageID, exceptionOcurred);
        }

        /// <summary>
        /// Adds one to NeverCompleted in both groups for every entry still in outstandingRequests.
        /// The entries are left in place, so those requests can still complete afterwards.
        /// </summary>
        private void FindNeverCompleted()
        {
            lock (locker)
            {
                foreach (uint requestId in outstandingRequests.Keys)
                {
                    RequestInfo request = outstandingRequests[requestId];
                    Statistics s;
                    // The indexer does not create missing entries; StartRequest has already added
                    // one for every key found in outstandingRequests.
                    s = commandStatistics[request.Command];
                    s.NeverCompleted++;

                    Statistics si;
                    si = interfaceStatistics[request.InterfaceDescription];
                    si.NeverCompleted++;
                }
            }
        }
        /// <summary>
        /// Runs FindNeverCompleted under its own lock and then takes the lock again for writing, so
        /// requests that start or finish between the two steps are not reflected in NeverCompleted.
        /// </summary>
        public void LogSummary()
        {
            FindNeverCompleted();

            // The file sits at the common application data folder, in ULSDAT, named
            // http-client-statistics.txt. StreamWriter(path) creates it or overwrites it, and it
            // throws if the ULSDAT folder does not exist. The lock is held for the whole write.
            lock (locker)
            using (var sw = new StreamWriter(Path.Combine(
                                                             Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ULSDAT"),
                                                             "http-client-statistics.txt")))
            {
                sw.WriteLine("####################################################");
                sw.WriteLine("Interfaces");
                foreach (var key in interfaceStatistics.Keys)
                {
                    var stat = interfaceStatistics[key];
                    sw.WriteLine("    {0}", key);
                    sw.WriteLine("        Requests : {0}", stat.Count);
                    if (stat.Count > 0)
                        sw.WriteLine("        Average time : {0}", stat.TotalElapsedMilliseconds / stat.Count);
                    // Min and Max stay 0 for a group in which no request has completed yet.
                    sw.WriteLine("        Min time : {0}", stat.MinElapsedMilliseconds);
                    sw.WriteLine("        Max time : {0}", stat.MaxElapsedMilliseconds);
                    sw.WriteLine("        Responses : {0}", stat.Responses);
                    // Values print on indented lines of ten. For 23 times, the lines hold 10, 10
                    // and 3 values. For exactly 10 times, the trailing WriteLine leaves one line
                    // holding only the indent.
                    int i = 0;
                    sw.Write("            ");
                    foreach (var elapsedTime in stat.ResponseTimes)
                    {
                        sw.Write("{0} ", elapsedTime);
                        ++i;
                        if (i % 10 == 0)
                        {
                            sw.WriteLine();
                            sw.Write("            ");
                        }
                    }
                    sw.WriteLine();
                    sw.WriteLine("        Cancellations : {0}", stat.Cancellations);
                    i = 0;
                    sw.Write("            ");
                    foreach (var elapsedTime in stat.CancellationTimes)
                    {
                        sw.Write("{0} ", elapsedTime);
                        ++i;
                        if (i % 10 == 0)
                        {
                            sw.WriteLine();
                            sw.Write("            ");
                        }
                    }
                    sw.WriteLine();
                    sw.WriteLine("        Errors : {0}", stat.Errors);
                    i = 0;
                    sw.Write("            ");
                    foreach (var elapsedTime in stat.ErrorTimes)
                    {
                        sw.Write("{0} ", elapsedTime);
                        ++i;
                        if (i % 10 == 0)
                        {
                            sw.WriteLine();
                            sw.Write("            ");
                        }
                    }
                    sw.WriteLine();
                    sw.WriteLine("        Exceptions : {0}", stat.Exceptions);
                    i = 0;
                    sw.Write("            ");
                    foreach (var elapsedTime in stat.ExceptionTimes)
                    {
                        sw.Write("{0} ", elapsedTime);
                        ++i;
                        if (i % 10 == 0)
                        {
                            sw.WriteLine();
                            sw.Write("            ");
                        }
                    }
                    sw.WriteLine();
                    sw.WriteLine("        Never completed : {0}", stat.NeverCompleted);
                }

                sw.WriteLine("####################################################");
                sw.WriteLine("Commands");
                // Writes the same block layout as the Interfaces section, once for each trimmed
                // command name.
                foreach (var key in commandStatistics.Keys)
                {
                    var stat = commandStatistics[key];
                    sw.WriteLine("    {0}", key);
                    sw.WriteLine("        Requests : {0}", stat.Count);
                    if (stat.Count > 0)
                        sw.WriteLine("        Average time : {0}", stat.TotalElapsedMilliseconds / stat.Count);
                    sw.WriteLine("        Min time : {0}", stat.MinElapsedMilliseconds);
                    sw.WriteLine("        Max time : {0}", stat.MaxElapsedMilliseconds);
                    sw.WriteLine("        Responses : {0}", stat.Responses);
                    int i = 0;
                    sw.Write("            ");
                    foreach (var elapsedTime in stat.ResponseTimes)
                    {
                        sw.Write("{0} ", elapsedTime);
                        ++i;
                        if (i % 10 == 0)
                        {
                            sw.WriteLine();
                            sw.Write("            ");
                        }
                    }
                    sw.WriteLine();
                    sw.WriteLine("        Cancellations : {0}", stat.Cancellations);
                    i = 0;
                    sw.Write("            ");
                    foreach (var elapsedTime in stat.CancellationTimes)
                    {
                        sw.Write("{0} ", elapsedTime);
                        ++i;
                        if (i % 10 == 0)
                        {
                            sw.WriteLine();
                            sw.Write("            ");
                        }
                    }
                    sw.WriteLine();
                    sw.WriteLine("        Errors : {0}", stat.Errors);
                    i = 0;
                    sw.Write("            ");
                    foreach (var elapsedTime in stat.ErrorTimes)
                    {
                        sw.Write("{0} ", elapsedTime);
                        ++i;
                        if (i % 10 == 0)
                        {
                            sw.WriteLine();
                            sw.Write("            ");
                        }
                    }
                    sw.WriteLine();
                    sw.WriteLine("        Exceptions : {0}", stat.Exceptions);
                    i = 0;
                    sw.Write("            ");
                    foreach (var elapsedTime in stat.ExceptionTimes)
                    {
                        sw.Write("{0} ", elapsedTime);
                        ++i;
                        if (i % 10 == 0)
                        {
                            sw.WriteLine();
                            sw.Write("            ");
                        }
                    }
                    sw.WriteLine();
                    sw.WriteLine("        Never completed : {0}", stat.NeverCompleted);
                }
            }
        }
    }
}
