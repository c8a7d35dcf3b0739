/*
 * Holds the machine's system settings as a bindable view model, moves them to and from a KVS, and
 * tracks edits so a caller can decide when to save. The constructor builds one spec object per
 * automation input and output slot. It uses reflection to sort every public property tagged with
 * the private attribute into read-write or read-only lists. It also hooks PropertyChanged to mark
 * the settings dirty and to refresh unit-dependent properties on other view models when Metric
 * flips. ToFromKVS walks those lists through kvs.GetSetProp, then handles the automation slots, Z
 * speed, start delay and fire suppression under hand-written keys. CheckAndResetDirty is the
 * polling point and reports a change only after a second with no further edits, while the laser
 * members read laser data from Server.ConnectedMachine and send a chosen laser ID back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Control.View.Dialogs;
using CommonCS;
using GalaSoft.MvvmLight;
using Imported;

namespace Control.ViewModel {
    public class SystemSettings : ViewModelBaseApp {
        #region Private fields, properties & methods

        #region General

        // Cause WritingToStorage to be displayed
        public bool WaitingForStorageWritesToComplete {
            get { return waitingForStorageWritesToComplete; }
            // Raises WritingToStorageText before its own name so text bound to it updates together
            // with the flag. It is set from the constructor's PropertyChanged handler, and while
            // it is true the Z speed, start delay and fire suppression readers skip the KVS.
            set {
                if (Equals(waitingForStorageWritesToComplete, value))
                    return;
                waitingForStorageWritesToComplete = value;
                RaisePropertyChanged(() => WritingToStorageText);
                RaisePropertyChanged(() => WaitingForStorageWritesToComplete);
            }
        }

        /// <summary>
        /// Returns the translated notice while writes are pending and an empty string otherwise; it
        /// has no backing field and relies on the WaitingForStorageWritesToComplete setter to
        /// announce changes.
        /// </summary>
        public string WritingToStorageText {
            get {
                return WaitingForStorageWritesToComplete
                           ? transtext["Writing to storage ..."]
                           : string.Empty;
            }
        }

        private bool waitingForStorageWritesToComplete;
        /// <summary>
        /// Plain field with no change notification; until it is true, the constructor's
        /// PropertyChanged handler neither marks the settings dirty nor sets
        /// WaitingForStorageWritesToComplete for ordinary property edits.
        /// </summary>
        public bool ReceivedSettingsFromServer;
        
        #region Language, Metric, content of files

        /// <summary>
        /// Holds version-less laser names merged in by GetLaserList; the setter compares by
        /// reference, so it notifies only when a different list object is assigned.
        /// </summary>
        public List<string> AllPossibleLasers {
            get { return allPossibleLasers; }
            set {
                if (allPossibleLasers == value)
                    return;
                allPossibleLasers = value;
                RaisePropertyChanged(() => AllPossibleLasers);
            }
        }

        /// <summary>
        /// Set by GetLasersAsync to the version-less name of one of the machine's laser entries;
        /// LaserID2 and LaserID3 follow the same pattern for other entries.
        /// </summary>
        public string LaserID1 {
            get { return laserID1; }
            set {
                // Ordinal comparison, so a value that differs only in letter case still counts as
                // a change and notifies.
                if (string.Equals(laserID1, value, StringComparison.Ordinal))
                    return;
                laserID1 = value;
                RaisePropertyChanged(() => LaserID1);
            }
        }
        public string LaserID2 {
            get { return laserID2; }
            set {
                if (string.Equals(laserID2, value, StringComparison.Ordinal))
                    return;
                laserID2 = value;
                RaisePropertyChanged(() => LaserID2);
            }
        }
        public string LaserID3 {
            get { return laserID3; }
            set {
                if (string.Equals(laserID3, value, StringComparison.Ordinal))
                    return;
                laserID3 = value;
                RaisePropertyChanged(() => LaserID3);
            }
        }

        private List<string> allPossibleLasers;
        private string laserID1;
        private string laserID2;
        private string laserID3;
        
        /// <summary>
        /// Not tagged for reflection; it is stored under the key "ZSpeedPercent" by its own ToKVS
        /// and FromKVS methods, and a change sets WaitingForStorageWritesToComplete once settings
        /// have come from the server.
        /// </summary>
        public int ZSpeedPercent {
            get { return zSpeedPercent; }
            set {
                if (Equals(zSpeedPercent, value))
                    return;
                zSpeedPercent = value;
                RaisePropertyChanged(() => ZSpeedPercent);
            }
        }

        /// <summary>
        /// Kept in whole seconds here but stored as milliseconds under "StartDelayMS", so a stored
        /// 2500 reads back as 2.
        /// </summary>
        public int StartDelaySecs {
            get { return startDelaySecs; }
            set {
                if (Equals(startDelaySecs, value))
                    return;
                startDelaySecs = value;
                RaisePropertyChanged(() => StartDelaySecs);
            }
        }

        /// <summary>
        /// Stored under "FireSuppression" as an invariant string by FireSuppressionToKVS.
        /// </summary>
        public bool FireSuppression {
            get { return fireSuppression; }
            set {
                if (Equals(fireSuppression, value))
                    return;
                fireSuppression = value;
                RaisePropertyChanged(() => FireSuppression);
            }
        }

        private int zSpeedPercent;
        private int startDelaySecs;
        private bool fireSuppression;

        #endregion

        #region Automation settings

        /// <summary>
        /// When the KVS supplies false for this, AutomationSettingsFromKVS stops before loading any
        /// other automation value.
        /// </summary>
        public bool AutomationPortDetected
        {
            get { return automationPortDetected; }
            set
            {
                if (Equals(automationPortDetected, value))
                    return;
                automationPortDetected = value;
                RaisePropertyChanged(() => AutomationPortDetected);
            }
        }

        private bool automationPortDetected;

        public bool AutomationUseMessages {
            // Reading this can open a message box. If any input slot uses the Message function,
            // messages are off, and an InputFunction has changed since the last warning, the user
            // is told once. The flag is then cleared, so later reads stay silent until another
            // InputFunction change re-arms it.
            get
            {
                // warn only once after inputs changed when messages are configured but not enabled
                if(AnyInputFunctionConfiguredAsMessage() && !automationUseMessages && automationInputsChanged)
                {
                    PELVEBEXMessageBox.ShowUserError(transtext["Automation"], transtext["Text not shown until Use Messages checked"]);
                    automationInputsChanged = false;
                }
                return automationUseMessages;
            }
            set {
                if (Equals(automationUseMessages, value))
                    return;
                automationUseMessages = value;
                RaisePropertyChanged(() => AutomationUseMessages);
            }
        }

        /// <summary>
        /// Linear scan over the input slots; returns true at the first slot whose function is
        /// Message and false for an empty collection.
        /// </summary>
        private bool AnyInputFunctionConfiguredAsMessage() {
            foreach(AutomationInputFunctionSpec spec in AutomationInputFunctions) {
                if(spec.InputFunction == AutomationInputs.Message)
                    return true;
            }

            return false;
        }

        private bool automationUseMessages;
        /// <summary>
        /// Set by the input-slot handler in the constructor whenever a slot's InputFunction
        /// changes, and cleared after the warning in the AutomationUseMessages getter.
        /// </summary>
        private bool automationInputsChanged;

        public ObservableCollection<AutomationInputFunctionSpec> AutomationInputFunctions
        {
            get { return automationInputFunctions; }
            set
            {
                if (automationInputFunctions == value)
                    return;
                automationInputFunctions = value;
                // AutomationUseMessages and AnyInputFunctionTakesData are both computed from this
                // collection, so they are announced as well. A binding that re-reads
                // AutomationUseMessages may trigger its warning.
                RaisePropertyChanged(() => AutomationUseMessages);
                RaisePropertyChanged(() => AnyInputFunctionTakesData);
                RaisePropertyChanged(() => AutomationInputFunctions);
            }
        }
        private ObservableCollection<AutomationInputFunctionSpec> automationInputFunctions;
        /// <summary>
        /// Fixed bounds of 0 to 120 for input slot delays; the values are constant and never
        /// notify.
        /// </summary>
        public uint AutomationMaxInputDelay { get { return 120; } }
        public uint AutomationMinInputDelay { get { return 0; } }

        public ObservableCollection<AutomationOutputEventSpec> AutomationOutputEvents
        {
            get { return automationOutputEvents; }
            set
            {
                if (automationOutputEvents == value)
                    return;
                automationOutputEvents = value;
                RaisePropertyChanged(() => AutomationOutputEvents);
            }
        }
        private ObservableCollection<AutomationOutputEventSpec> automationOutputEvents;
        /// <summary>
        /// Same fixed 0 to 120 bounds, for output slot delays.
        /// </summary>
        public uint AutomationMaxOutputDelay { get { return 120; } }
        public uint AutomationMinOutputDelay { get { return 0; } }

        #endregion

        #endregion

        /// <summary>
        /// Flags that we read "this" for property values and write them to the KVS
        /// </summary>
        [AttributeUsage(AttributeTargets.Property)]
        private class PELVEBEXPropertyAttribute : Attribute {
            /// <summary>
            /// When true, the constructor files the property as read-only: ToFromKVS loads it from
            /// the KVS but never writes it back.
            /// </summary>
            public bool DontModify { get; set; }
        };

        /// <summary>
        /// Filled once by the constructor's reflection pass and walked by ToFromKVS in the order
        /// GetProperties returned the properties.
        /// </summary>
        private readonly List<PropertyInfo> readWriteProperties = new List<PropertyInfo>();
        private readonly List<PropertyInfo> readOnlyProperties = new List<PropertyInfo>();

        /// <summary>
        /// Restarted on every edit and measured by CheckAndResetDirty; isDirty is never set without
        /// restarting it, so the elapsed time is always counted from the latest edit.
        /// </summary>
        private readonly Stopwatch sinceLastModified = new Stopwatch();
        /// <summary>
        /// Used only to persist the Metric choice when units change.
        /// </summary>
        private readonly UcpInfo ucpInfo = new UcpInfo();

        #endregion
        
        #region Construction
        public SystemSettings() {
            Languages = new ObservableCollection<string>();

            // These setters run before the PropertyChanged handler below is attached, so the
            // initial defaults neither mark the settings dirty nor trigger the Metric refresh.
            AutomationPortDetected = false;
            AutomationUseMessages = false;

            AutomationInputFunctions = new ObservableCollection<AutomationInputFunctionSpec>();
            // Slots are numbered from 1 up to NAUTOMATIONINPUTS and stored at index Slot-1, the
            // layout the KVS methods rely on when they read AutomationInputFunctions[i - 1].
            for (uint i = 1; i <= autoportdefs.NAUTOMATIONINPUTS; i++)
            {
                var spec = new AutomationInputFunctionSpec
                {
                    Slot = i,
                    InputFunction = AutomationInputs.NullTask,
                    Delay = 0
                };
                // DefaultDataValue is read after the initializer has already set InputFunction to
                // NullTask.
                spec.Data = spec.DefaultDataValue;
                // Slot edits mark the settings dirty whatever ReceivedSettingsFromServer says. An
                // InputFunction change also refreshes AnyInputFunctionTakesData and arms the
                // one-time Message warning.
                spec.PropertyChanged += (sender, args) =>
                {
                    isDirty = true;
                    sinceLastModified.Restart();

                    if (args.PropertyName == "InputFunction")
                    {
                        RaisePropertyChanged(() => AnyInputFunctionTakesData);
                        automationInputsChanged = true;
                    }
                };
                AutomationInputFunctions.Add(spec);
            }

            AutomationOutputEvents = new ObservableCollection<AutomationOutputEventSpec>();
            for (uint i = 1; i <= autoportdefs.NAUTOMATIONOUTPUTS; i++)
            {
                var spec = new AutomationOutputEventSpec
                {
                    Slot = i,
                    OutputEvent = AutomationUserOutputs.NullStatus,
                    Delay = 0
                };
                // Output slot edits only mark the settings dirty and restart the throttle clock.
                spec.PropertyChanged += (sender, args) =>
                {
                    isDirty = true;
                    sinceLastModified.Restart();
                };
                AutomationOutputEvents.Add(spec);
            }

            AllPossibleLasers = new List<string>();
            // Only public instance properties carrying the private attribute are picked up; an
            // untagged or non-public property is never passed to kvs.GetSetProp.
            foreach (PropertyInfo info in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                var attrib = Attribute.GetCustomAttribute(info, typeof(PELVEBEXPropertyAttribute)) as PELVEBEXPropertyAttribute;
                if (attrib == null)
                    continue;
                if (attrib.DontModify)
                    readOnlyProperties.Add(info);
                else
                    readWriteProperties.Add(info);
            }

            // Once settings have come from the server, any property change marks the settings
            // dirty and restarts the clock. For Tuning, Lang, ZSpeedPercent, StartDelaySecs and
            // FireSuppression, it also sets WaitingForStorageWritesToComplete to whether the
            // machine is connected and idle. The two notifications that setter raises come back
            // through here, but they match none of those names.
            PropertyChanged += (sender, args) => {
				if (ReceivedSettingsFromServer) {
					isDirty = true;
					sinceLastModified.Restart();

					if (args.PropertyName == "Tuning"
					    || args.PropertyName == "Lang"
					    || args.PropertyName == "ZSpeedPercent"
						|| args.PropertyName == "StartDelaySecs"
						|| args.PropertyName == "FireSuppression")
						WaitingForStorageWritesToComplete = Server.ConnectedMachine.IsConnectedAndIdle;
				}

                // Runs whether or not settings have come from the server. Utils.GetProps gathers
                // property and view-model pairs starting from Server, and each property marked
                // ShouldRefreshOnUnitsChange is re-announced on its own view model. The first one
                // named IsMetric also saves Metric through ucpInfo, and metricSaved limits that to
                // one save per flip.
                if (args.PropertyName == "Metric") {
                    // refresh all measurements
                    var metricSaved = false;
                    var propAndVMs = new HashSet<Utils.PropAndVM>();
                    Utils.GetProps(Server, propAndVMs);
                    foreach (var p in propAndVMs) {
                        var prop = p.Prop;
                        var vm = p.VM;
                        if (EnumerableExtensions.IsNullOrEmpty(prop.GetCustomAttributes(typeof(ShouldRefreshOnUnitsChange), true)))
                            continue;
                        vm.RaisePropertyChangedPublic(prop.Name);
                        if (prop.Name == "IsMetric") {
                            if (!metricSaved) {
                                ucpInfo.SaveMetric(Metric);
                                metricSaved = true;
                            }
                        }
                    }
                }
            };
        }
        #endregion

        #region IsDirty
        /// <summary>
        /// Throttler:
        /// We only report dirty once a second has passed since the most recent modification,
        /// so that rapid changes are not written zillions of times per second.
        /// </summary>
        /// <returns>false until a second has passed since the most recent modification</returns>
        public bool CheckAndResetDirty() {
            if (!isDirty)
                return false;

		    // More than 1000 ms must have passed. With an edit at t=0, a poll at 400 ms or at
		    // exactly 1000 ms returns false and keeps the flag, while a poll at 1200 ms returns
		    // true and clears it. A further edit at 900 ms would push the first true result past
		    // 1900 ms.
		    if (sinceLastModified.ElapsedMilliseconds <= 1000)
				return false;

	        // Clearing here means a burst of edits is reported once; a later edit sets the flag
	        // again.
	        isDirty = false;

		    return true;
	    }

	    /// <summary>
	    /// Set by every edit handler and cleared by CheckAndResetDirty and at the end of ToFromKVS.
	    /// </summary>
	    private bool isDirty;
        #endregion

        #region ToFromKVS
        /// <summary>
        /// Moves every setting in the one direction chosen by bFromKVS: true reads the KVS into
        /// this object and false writes this object into the KVS. The reflected properties are
        /// handled first, then the hand-written keys.
        /// </summary>
        public void ToFromKVS(KVS kvs, bool bFromKVS) {
            if (bFromKVS) {
				// only ever add languages (can't delete them)
	            if (Languages.Count == 0 && kvs.ContainsKey("Language0")) {
		            // Languages are loaded only into an empty list and only when Language0 exists,
		            // reading Language0, Language1 and so on until the first null or empty value,
		            // with newlines removed. With Language0 "English\n", Language1 "Deutsch" and
		            // no Language2, two entries are added; later calls never replace or remove
		            // them.
		            for (var i = 0; ; i++) {
			            var str = kvs.GetString("Language" + i);
			            if (TextUtilities.IsNullOrEmpty(str)) {
				            break;
			            }
			            Languages.Add(TextUtilities.RemoveChars(str, "\n"));
		            }
	            }
				// Read-only properties are always read (flag true) and only on this reading path,
				// so they are never written.
				foreach (var prop in readOnlyProperties)
					kvs.GetSetProp(this, prop.Name, true);
            }
            // The same bFromKVS flag decides the direction for each read-write property.
            foreach (var prop in readWriteProperties)
                kvs.GetSetProp(this, prop.Name, bFromKVS);

            if (bFromKVS)
            {
                AutomationSettingsFromKVS(kvs);
                ZSpeedPercentFromKVS(kvs);
                StartDelayFromKVS(kvs);
                FireSuppressionFromKVS(kvs);
            }
            else
            {
                AutomationSettingsToKVS(kvs);
                ZSpeedPercentToKVS(kvs);
                StartDelayToKVS(kvs);
                FireSuppressionToKVS(kvs);
            }

            // Loading values raises PropertyChanged, which can set isDirty; clearing it here keeps
            // freshly loaded values from being reported as edits, and after a write it marks the
            // object as saved.
            isDirty = false;
        }

        private void AutomationSettingsToKVS(KVS kvs)
        {
            kvs.SetValue("AutomationPortDetected", AutomationPortDetected);

            kvs.SetValue("AutomationUseMessages", AutomationUseMessages);

            // Keys carry the 1-based slot number, so slot 1 becomes AutomationInputFunction1 and
            // is read from index 0; enums are stored as uint. A null MessageText skips the message
            // key for that slot.
            for (var i = 1; i <= autoportdefs.NAUTOMATIONINPUTS; ++i)
            {
                var spec = AutomationInputFunctions[i - 1];
                kvs.SetValue(String.Format("AutomationInputFunction{0}", i), (uint)spec.InputFunction);
                kvs.SetValue(String.Format("AutomationInputDelay{0}", i), spec.Delay);
                kvs.SetValue(String.Format("AutomationInputData{0}", i), spec.Data);
                kvs.SetValue(String.Format("AutomationInputMessageType{0}", i), (uint)spec.MessageType);
                if(spec.MessageText != null)
                    kvs.SetValue(String.Format("AutomationInputMessage{0}", i), spec.MessageText);
            }

            for (var i = 1; i <= autoportdefs.NAUTOMATIONOUTPUTS; ++i)
            {
                var spec = AutomationOutputEvents[i - 1];
                kvs.SetValue(String.Format("AutomationOutputEvent{0}", i), (uint)spec.OutputEvent);
                kvs.SetValue(String.Format("AutomationOutputDelay{0}", i), spec.Delay);
            }
        }

        private void AutomationSettingsFromKVS(KVS kvs)
        {
            bool automationOn;
            if(kvs.GetBool("AutomationPortDetected", out automationOn))
                AutomationPortDetected = automationOn;

            // If the port flag is false, whether read now or kept because the key was missing, no
            // other automation key is read and every slot keeps its current values.
            if(!AutomationPortDetected)
                return;

            bool useMessages;
            uint temp = 0;
            double data = 0;
            string messageText = null;

            if(kvs.GetBool("AutomationUseMessages", out useMessages))
                AutomationUseMessages = useMessages;

            // Each value is applied only when its key is present and the getter returns true, so a
            // missing key leaves that slot field unchanged, and Slot is reset to its 1-based
            // number every time. The assignments raise the specs' PropertyChanged, which marks the
            // settings dirty until ToFromKVS clears it, and an InputFunction change arms the
            // Message warning.
            for (var i = 1; i <= autoportdefs.NAUTOMATIONINPUTS; ++i)
            {
                var spec = AutomationInputFunctions[i-1];
                spec.Slot = (uint)i;
                if(kvs.GetUInt(String.Format("AutomationInputFunction{0}", i), out temp))
                    spec.InputFunction = (AutomationInputs)temp;
                if(kvs.GetUInt(String.Format("AutomationInputDelay{0}", i), out temp))
                    spec.Delay = temp;
                if(kvs.GetDouble(String.Format("AutomationInputData{0}", i), out data))
                    spec.Data = data;
                if(kvs.GetUInt(String.Format("AutomationInputMessageType{0}", i), out temp))
                    spec.MessageType = (AutomationMessages)temp;
                if(kvs.GetString(String.Format("AutomationInputMessage{0}", i), out messageText))
                    spec.MessageText = messageText;
            }

            for (var i = 1; i <= autoportdefs.NAUTOMATIONOUTPUTS; ++i)
            {
                var spec = AutomationOutputEvents[i-1];
                spec.Slot = (uint)i;
                if(kvs.GetUInt(String.Format("AutomationOutputEvent{0}", i), out temp))
                    spec.OutputEvent = (AutomationUserOutputs)temp;
                if(kvs.GetUInt(String.Format("AutomationOutputDelay{0}", i), out temp))
                    spec.Delay = temp;
            }
        }

        public void ZSpeedPercentToKVS(KVS kvs) {
            // Written with kvs.Add as an invariant-culture string.
            kvs.Add("ZSpeedPercent", ZSpeedPercent.ToInvariantString());
        }
        public void ZSpeedPercentFromKVS(KVS kvs) {
            // Skipped while a storage-backed setting is still waiting to be written, so the value
            // held here is kept rather than replaced from the KVS.
            if (WaitingForStorageWritesToComplete)
                return;

            int zSpeed = ZSpeedPercent;
            // ZSpeedPercent changes only when GetInt returns true; otherwise the current value
            // stays.
            if (kvs.GetInt("ZSpeedPercent", out zSpeed))
                ZSpeedPercent = zSpeed;
        }

        public void StartDelayToKVS(KVS kvs)
        {
            // Seconds become milliseconds on the way out: 5 s is stored as "5000".
            kvs.Add("StartDelayMS", (StartDelaySecs * 1000).ToInvariantString());
        }
        public void StartDelayFromKVS(KVS kvs)
        {
            if (WaitingForStorageWritesToComplete)
                return;

            int startDelayMS = StartDelaySecs * 1000;
            // Integer division truncates back to seconds: a stored 2500 reads as 2 and 999 reads
            // as 0.
            if (kvs.GetInt("StartDelayMS", out startDelayMS))
                StartDelaySecs = startDelayMS / 1000;
        }

        public void FireSuppressionToKVS(KVS kvs)
        {
            kvs.Add("FireSuppression", FireSuppression.ToInvariantString());
        }
        public void FireSuppressionFromKVS(KVS kvs)
        {
            if (WaitingForStorageWritesToComplete)
                return;

            bool fireSuppression = FireSuppression;
            if (kvs.GetBool("FireSuppression", out fireSuppression))
                FireSuppression = fireSuppression;
        }

        /// <summary>
        /// Thin wrappers that fix the direction flag passed to ToFromKVS.
        /// </summary>
        public void ToKVS(KVS kvs) {
            ToFromKVS(kvs, false);
        }
        public void FromKVS(KVS kvs) {
            ToFromKVS(kvs, true);
        }
        #endregion
        #region Properties

        #region Language, Metric, content of files

        /// <summary>
        /// An index into the Languages array
        /// </summary>
        [PELVEBEXProperty]
        public int Lang {
            get { return lang; }
            set {
                if (Equals(lang, value))
                    return;
                lang = value;
                // Language is derived from Lang, so it is announced first; a Lang change also
                // triggers the storage-wait logic in the constructor's handler.
                RaisePropertyChanged(() => Language);
                RaisePropertyChanged(() => Lang);
            }
        }

        [PELVEBEXProperty]
        public bool Metric {
            get { return metric; }
            set {
                if (Equals(metric, value))
                    return;
                metric = value;
                // The three unit-dependent properties are announced before Metric itself, so the
                // constructor's Metric refresh runs after they have already been re-read.
                RaisePropertyChanged(() => UnitsAreInches);
                RaisePropertyChanged(() => UnitsText);
                RaisePropertyChanged(() => RulerCornerUnitsText);
                RaisePropertyChanged(() => Metric);
            }
        }

        /// <summary>
        /// If true, the file will be deleted after it is printed.
        /// </summary>
        [PELVEBEXProperty]
        public bool DeleteAfterPrint {
            get { return deleteAfterPrint; }
            set {
                if (Equals(deleteAfterPrint, value))
                    return;
                deleteAfterPrint = value;
                RaisePropertyChanged(() => DeleteAfterPrint);
            }
        }

        [PELVEBEXProperty]
        public bool PollForFiles {
            get { return pollForFiles; }
            set {
                if (Equals(pollForFiles, value))
                    return;
                pollForFiles = value;
                RaisePropertyChanged(() => PollForFiles);
            }
        }

        [PELVEBEXProperty]
        public bool AutoRestart {
            get { return autoRestart; }
            set {
                if (Equals(autoRestart, value))
                    return;
                autoRestart = value;
                RaisePropertyChanged(() => AutoRestart);
            }
        }

        [PELVEBEXProperty]
        public bool HtmlGUI {
            get { return htmlGUI; }
            set {
                if (Equals(htmlGUI, value))
                    return;
                htmlGUI = value;
                RaisePropertyChanged(() => HtmlGUI);
            }
        }

        /// <summary>
        /// If true, print diagnostic data to the screen.
        /// </summary>
        [PELVEBEXProperty]
        public bool LogDiagnosticData {
            get { return logDiagnosticData; }
            set {
                if (Equals(logDiagnosticData, value))
                    return;
                logDiagnosticData = value;
                RaisePropertyChanged(() => LogDiagnosticData);
            }
        }

        /// <summary>
        /// Gets or sets the maximum size of the computer's print queue.
        /// </summary>
        /// <value>
        /// Maximum queue size.
        /// </value>
        [PELVEBEXProperty]
        public int MaxQueueSize {
            get { return maxQueueSize; }
            set {
                if (Equals(maxQueueSize, value))
                    return;
                maxQueueSize = value;
                RaisePropertyChanged(() => MaxQueueSize);
            }
        }

        [PELVEBEXProperty]
        public bool TravelExhaust {
            get { return travelExhaust; }
            set {
                if (Equals(travelExhaust, value))
                    return;
                travelExhaust = value;
                RaisePropertyChanged(() => TravelExhaust);
            }
        }

        [PELVEBEXProperty]
        public bool DisableGoHome {
            get { return disableGoHome; }
            set {
                if (Equals(disableGoHome, value))
                    return;
                disableGoHome = value;
                RaisePropertyChanged(() => DisableGoHome);
            }
        }

        [PELVEBEXProperty]
        public bool DisableZHome {
            get { return disableZHome; }
            set {
                if (Equals(disableZHome, value))
                    return;
                disableZHome = value;
                RaisePropertyChanged(() => DisableZHome);
            }
        }

        [PELVEBEXProperty]
        public bool AlwaysHomeXy {
            get { return alwaysHomeXy; }
            set {
                if (Equals(alwaysHomeXy, value))
                    return;
                alwaysHomeXy = value;
                RaisePropertyChanged(() => AlwaysHomeXy);
            }
        }

        [PELVEBEXProperty]
        public bool AutoZ {
            get { return autoZ; }
            set {
                if (Equals(autoZ, value))
                    return;
                autoZ = value;
                RaisePropertyChanged(() => AutoZ);
            }
        }

        [PELVEBEXProperty]
        public bool LaserDiodeAlwaysOn {
            get { return laserDiodeAlwaysOn; }
            set {
                if (Equals(laserDiodeAlwaysOn, value))
                    return;
                laserDiodeAlwaysOn = value;
                RaisePropertyChanged(() => LaserDiodeAlwaysOn);
            }
        }

        [PELVEBEXProperty]
        public bool Encoder {
            get { return encoder; }
            set {
                if (Equals(encoder, value))
                    return;
                encoder = value;
                RaisePropertyChanged(() => Encoder);
            }
        }

        [PELVEBEXProperty]
        public bool FiberCarriage {
            get { return fiberCarriage; }
            set {
                if (Equals(fiberCarriage, value))
                    return;
                fiberCarriage = value;
                RaisePropertyChanged(() => FiberCarriage);
            }
        }

        [PELVEBEXProperty]
        public bool PrintVectorXY {
            get { return printVectorXY; }
            set {
                if (Equals(printVectorXY, value))
                    return;
                printVectorXY = value;
                RaisePropertyChanged(() => PrintVectorXY);
            }
        }

        [PELVEBEXProperty]
        public bool EmbeddedPC {
            get { return embeddedPC; }
            set {
                if (Equals(embeddedPC, value))
                    return;
                embeddedPC = value;
                RaisePropertyChanged(() => EmbeddedPC);
            }
        }

        [PELVEBEXProperty]
        public bool ShutDownOnFirmware {
            get { return shutDownOnFirmware; }
            set {
                if (Equals(shutDownOnFirmware, value))
                    return;
                shutDownOnFirmware = value;
                RaisePropertyChanged(() => ShutDownOnFirmware);
            }
        }

        [PELVEBEXProperty]
        public uint PiercePulses {
            get { return piercePulses; }
            set {
                if (Equals(piercePulses, value))
                    return;
                piercePulses = value;
                RaisePropertyChanged(() => PiercePulses);
            }
        }

        [PELVEBEXProperty]
        public bool UseCameraCalibrations {
            // Reflection passes the property name UseCameraCalibrations to GetSetProp, not the
            // field name enableCameraCalibrations.
            get { return enableCameraCalibrations; }
            set {
                if (Equals(enableCameraCalibrations, value))
                    return;
                enableCameraCalibrations = value;
                RaisePropertyChanged(() => UseCameraCalibrations);
            }
        }

        private int lang;
        private bool metric;
        private bool deleteAfterPrint;
        private bool pollForFiles;
        private bool autoRestart;
        private bool htmlGUI;
        private bool logDiagnosticData;
        private int maxQueueSize;
        private bool travelExhaust;
        private bool disableGoHome;
        private bool disableZHome;
        private bool alwaysHomeXy;
        private bool autoZ;
        private bool laserDiodeAlwaysOn;
        private bool encoder;
        private bool fiberCarriage;
        private bool printVectorXY;
        private bool embeddedPC;
        private bool shutDownOnFirmware;
        private uint piercePulses;
        private bool enableCameraCalibrations;

        #endregion

        #region Lists
        /// <summary>
        /// The language names, one per item in the assigned list
        /// </summary>
        public ObservableCollection<string> Languages {
            get { return languages; }
            set {
                if (languages == value)
                    return;
                languages = value;
                // Replacing the list re-announces Language, because Language indexes into it.
                RaisePropertyChanged(() => Language);
                RaisePropertyChanged(() => Languages);
            }
        }

        /// <summary>
        /// A list of the labels representing the lasers.
        /// </summary>
        public ObservableCollection<string> LaserList {
            get { return laserList; }
            set {
                if (laserList == value)
                    return;
                laserList = value;
                RaisePropertyChanged(() => LaserList);
            }
        }

        private ObservableCollection<string> languages;
        private ObservableCollection<string> laserList;
        #endregion

        #endregion

        #region Transient properties

        /// <summary>
        /// The entry of the Languages list selected by Lang, or "English" if Lang is out of range
        /// </summary>
        public string Language {
            get {
                // Falls back to "English" for a negative Lang or one past the end: with two
                // languages loaded, Lang 2 and Lang -1 both give "English".
                return Lang >= 0 && Lang < Languages.Count ? Languages[Lang] : "English";
            }
        }

        /// <summary>
        /// Opposite of Metric
        /// We use metric or inch values based on this setting
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public bool UnitsAreInches {
            get {
                // Derived and without a field of its own; setting it goes through Metric, which
                // already announces UnitsAreInches before this setter announces it once more.
                return !Metric;
            }
            set {
                Metric = !value;
                RaisePropertyChanged(() => UnitsAreInches);
            }
        }

        /// <summary>
        /// "″" or "mm"
        /// Relevant to UnitsAreInches
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public string UnitsText {
            // Millimetres use the translated "mm", while the inch mark is returned untranslated.
            get { return Metric ? transtext["mm"] : "″"; }
        }

        /// <summary>
        /// "in." or "cm" as they appear in the corner of the ruler.
        /// Uses a period (not a superscript double ") for inches.
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public string RulerCornerUnitsText {
            get { return Metric ? transtext["cm"] : transtext["in."]; }
        }

        /// <summary>
        /// Changes which input function items are visible in list (do any inputs take data?)
        /// </summary>
        public bool AnyInputFunctionTakesData
        {
            // Recomputed on every read; the input-slot handler and the collection setter announce
            // it.
            get { return AutomationInputFunctions.Any(input => input.TakesData); }
        }

        public GlobalSettings GlobalSettings {
            get { return App.GlobalSettings; }
        }
        #endregion
        #region String and Units conversions
        /// <summary>
        /// Convert a coordinate (X, Y, Z, length, width, height, thickness) driven by System Settings as to Units to a string using an Invariant Culture with no culture-specific punctuation.
        /// </summary>
        /// <param name="coordMils">The coordinate in thousandths of an inch</param>
        /// <param name="bThickness">True if treated as thickness</param>
        /// <returns>String formatted with three decimal places in inches, or in millimeters with two decimal places for a thickness else one decimal place.</returns>
        public string CoordToString(double coordMils, bool bThickness = false) {
            // Both branches first divide by 1000, so 1500 mils becomes 1.5 in and is shown as
            // "1.500". In metric that 1.5 is multiplied by Constants.MMinInch and shown with one
            // decimal, or two for a thickness. The N formats add the invariant group separator, so
            // 1234567 mils gives "1,234.567".
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            if (Metric) {
                var thousandths = coordMils / 1000;
                var coordmm = thousandths * Constants.MMinInch;
                return coordmm.ToString(bThickness ? "N2" : "N1", culture);
            }
            var inches = coordMils / 1000;
            return inches.ToString("N3", culture);
        }

        /// <summary>
        /// Convert the given number of inches to the number of coords of the current units.
        /// </summary>
        public double InchesToCurrentUnits(double inches) {
            // Current units are millimetres in metric, so the multiplier is MMinInch even though
            // the ruler corner shows "cm".
            if (!Metric)
                return inches;
            return inches * Constants.MMinInch;
        }

        /// <summary>
        /// Convert a value in the current units ("mm" or "in.") to inches.
        /// Inverse operation of InchesToCurrentUnits.
        /// </summary>
        /// <param name="units">Value in the current units.</param>
        public double CurrentUnitsToInches(double units) {
            // Divides by the same constant InchesToCurrentUnits multiplies by, so a round trip
            // returns the original value apart from floating-point rounding.
            if (!Metric)
                return units;
            return units / Constants.MMinInch;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Get the laser constituents from the server
        /// </summary>
        public async Task GetLasersAsync(KVS kvs) {
            // Does nothing unless the machine already reports lasers; the three IDs come from the
            // entries keyed by WhichToString(1), (2) and (4).
            if (!Server.ConnectedMachine.Lasers.IsNullOrEmpty()) {
                LaserID1 = Server.ConnectedMachine.Lasers[LaserInfo.WhichToString(1)].ToStringNoVersion();
                LaserID2 = Server.ConnectedMachine.Lasers[LaserInfo.WhichToString(2)].ToStringNoVersion();
                LaserID3 = Server.ConnectedMachine.Lasers[LaserInfo.WhichToString(4)].ToStringNoVersion();

                // The candidate list for the model is fetched from the server only when the
                // machine has none yet; either way, GetLaserList then merges it into
                // AllPossibleLasers.
                if (Server.ConnectedMachine.AllPossibleLasers.IsNullOrEmpty()) {
                    await Server.GetLasersForModelAsync(Server.ConnectedMachine.ModelId);
                    GetLaserList();
                }
                else {
                    GetLaserList();
                }
            }
        }

        private void GetLaserList() {
            foreach (var item in Server.ConnectedMachine.AllPossibleLasers) {
                var laser = item.ToStringNoVersion();
                // Merges without removing: names already present are skipped, so repeated calls
                // keep one copy of each name and keep any entry added by an earlier call.
                if (!AllPossibleLasers.Contains(laser)) {
                    AllPossibleLasers.Add(laser);
                }
            }
        }

        public void WriteLaserID(LASER_SELECT_ENUM laserSel, string laserIdString) {
            // Converts the displayed name back to an ID and sends it without waiting for a reply;
            // a name that matches no candidate is sent as LASERID_NULL.
            var laserId = LaserIdFromString(laserIdString);
            Server.SendWriteLaserIDNoReply(laserSel, laserId);
        }

        private LaserId LaserIdFromString(string s) {
            foreach (var item in Server.ConnectedMachine.AllPossibleLasers) {
                // Matches on the same version-less text that GetLaserList shows and returns the ID
                // of the first candidate that matches.
                if (item.ToStringNoVersion() == s) {
                    return item.ID;
                }
            }
            return LaserId.LASERID_NULL;
        }

        #endregion
    }
}
