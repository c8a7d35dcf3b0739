/*
 * Keeps a capped, time-ordered list of parsed log lines and a filtered view of it for display.
 * OnMessagesReceived parses incoming text lines, stores them in Messages, tests each with
 * MatchFilter and appends the matches to FilteredMessages. Filter changes (source toggles, search
 * text, time period, the TimeOffset1 cut-off) run ApplyFilter, which re-tests every stored message
 * and then either removes leavers in place or rebuilds the view. Each LogSource mirrors its
 * Enabled flag into the shared GlobalSettings.AllowedSources list, and the time period and message
 * cap are saved there too. The counts behind the tool tip are refreshed after each change.
 */
using CommonCS;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace Control.ViewModel
{
	/// <summary>
	/// One selectable log source; its checked state is kept as membership of its name in the global
	/// allowed-sources list.
	/// </summary>
	public class LogSource : ViewModelBaseApp
	{
		private bool enabled;
		private string name;
		public string Name
		{
			get => name;
			private set
			{
				if (name == value)
					return;
				name = value;
				RaisePropertyChanged(nameof(Name));
			}
		}
		public bool Enabled
		{
			get => enabled;
			set
			{
				if (enabled == value)
					return;
				// Adding only when absent keeps the name from appearing twice, so a single Remove
				// is enough to disable it.
				var list = App.GlobalSettings.AllowedSources;
				if (value)
				{
					if (!list.Contains(Name))
						list.Add(Name);
				}
				else
					list.Remove(Name);
				enabled = value;
				RaisePropertyChanged(nameof(Enabled));
			}
		}
		public LogSource(string name)
		{
			Name = name;
			// Goes through the setter: when the name is already allowed, the Contains check
			// prevents a second entry; when it is not, the value equals the default false and the
			// setter returns at once.
			Enabled = App.GlobalSettings.AllowedSources.Contains(name);
		}
	}


	public class Log : ViewModelBaseApp
	{
		private ObservableCollection<LogSource> sources;
		private List<LogMessage> messages;
		private ObservableCollectionEx<LogMessage> filtered_messages;
		private string search = string.Empty;
		private string search_lower = string.Empty;
		/// <summary>
		/// Lower time bound set by the period selection; MinValue means no bound.
		/// </summary>
		private DateTime TimeOffset = DateTime.MinValue;
		/// <summary>
		/// Second lower bound, set by SetTimeOffset1ToNow and cleared by ShowAll; a message must be
		/// at or after both bounds to match.
		/// </summary>
		private DateTime TimeOffset1 = DateTime.MinValue;



		public ObservableCollection<LogSource> Sources
		{
			get => sources;
			private set
			{
				if (sources == value)
					return;
				sources = value;
				RaisePropertyChanged(nameof(Sources));
			}
		}
		public List<LogMessage> Messages
		{
			get => messages;
			set
			{
				if (messages == value)
					return;
				messages = value;
				RaisePropertyChanged(nameof(Messages));
			}
		}
		public ObservableCollectionEx<LogMessage> FilteredMessages
		{
			get => filtered_messages;
			set
			{
				if (filtered_messages == value)
					return;
				filtered_messages = value;
				RaisePropertyChanged(nameof(FilteredMessages));
			}
		}
		public string Search
		{
			get => search;
			set
			{
				if (search == value)
					return;
				search = value;
				RaisePropertyChanged(nameof(Search));
				// Kept for the case-insensitive search in MatchFilter.
				search_lower = value.ToLower();
			}
		}

		private List<string> timePeriodStrings;
		public List<string> TimePeriodStrings
		{
			get
			{
				if (timePeriodStrings == null)
				{
					timePeriodStrings = new List<string> { transtext["Last hour"],
							transtext["Today"],
							transtext["Last 24 hours"],
							transtext["Last week"],
							transtext["Last month"],
							transtext["Last year"],
							transtext["All"] };
					// Restores the saved selection by matching its text. The field is written
					// directly because the setter itself reads TimePeriodStrings. Only when the
					// text is not found (IndexOf gives -1) does the fallback go through the
					// setter, which also saves "Today" and computes TimeOffset.
					timePeriodIndex = timePeriodStrings.IndexOf(GlobalSettings.LogTimePeriod);
					if (timePeriodIndex < 0 || timePeriodIndex >= timePeriodStrings.Count)
						TimePeriodIndex = 1;
				}
				return timePeriodStrings;
			}
		}
		private bool shouldResubscribe;
		public bool ShouldResubscribe
		{
			get => shouldResubscribe;
			set
			{
				if (Equals(shouldResubscribe, value))
					return;
				shouldResubscribe = value;
				RaisePropertyChanged(nameof(ShouldResubscribe));
			}
		}
		private int timePeriodIndex;
		public int TimePeriodIndex
		{
			get => timePeriodIndex;
			set
			{
				// Out-of-range values are ignored, so the index always points into the seven
				// labels.
				if (value == timePeriodIndex || value < 0 || value >= TimePeriodStrings.Count)
					return;
				var oldvalue = timePeriodIndex;
				timePeriodIndex = value;
				RaisePropertyChanged(nameof(TimePeriodStrings));
				RaisePropertyChanged(nameof(TimePeriodIndex));
				GlobalSettings.LogTimePeriod = TimePeriodStrings[TimePeriodIndex];
				var now = DateTime.Now;
				// Cases follow the label order; for example index 1 sets the bound to midnight of
				// the current day, and index 6 ("All") falls to the default with no bound.
				switch (TimePeriodIndex)
				{
					case 0: now = now.AddHours(-1); break;
					case 1: now = new DateTime(now.Year, now.Month, now.Day); break;
					case 2: now = now.AddDays(-1); break;
					case 3: now = now.AddDays(-7); break;
					case 4: now = now.AddMonths(-1); break;
					case 5: now = now.AddYears(-1); break;
					default: now = DateTime.MinValue; break;
				}
				TimeOffset = now;
				// A larger index picks a later label, mostly a longer period reaching back before
				// messages that OnMessagesReceived dropped under the old bound, so the flag is
				// raised instead of refiltering locally; a smaller index can be served by
				// ApplyFilter on the stored messages.
				ShouldResubscribe = value > oldvalue;
				if (!ShouldResubscribe)
					ApplyFilter();
			}
		}
		private GlobalSettings globalSettings;
		private GlobalSettings GlobalSettings
		{
			get => globalSettings;
			set
			{
				if (globalSettings == value)
					return;
				globalSettings = value;
				RaisePropertyChanged(nameof(TimePeriodStrings));
				RaisePropertyChanged(nameof(MaxMessages));
				RaisePropertyChanged(nameof(GlobalSettings));
			}
		}



		public Log()
		{
			GlobalSettings = App.GlobalSettings;
			Messages = new List<LogMessage>();
			FilteredMessages = new ObservableCollectionEx<LogMessage>();
			Sources = new ObservableCollection<LogSource>();
			Search = string.Empty;
			// Also refilters whenever TimePeriodIndex or MaxMessages is raised; a repeated run
			// finds no message whose match state changed and returns early.
			PropertyChanged += (sender, args) =>
			{
				var name = args.PropertyName;
				if (name == nameof(TimePeriodIndex) || name == nameof(MaxMessages))
					ApplyFilter();
			};
		}

		public int MaxMessages
		{
			get => GlobalSettings.LogMaxMessages;
			set
			{
				if (Equals(MaxMessages, value))
					return;
				GlobalSettings.LogMaxMessages = value;
				RaisePropertyChanged(nameof(MaxMessages));
			}
		}





		private int num_messages;
		public int NumMessages
		{
			get => num_messages;
			private set
			{
				if (Equals(num_messages, value))
					return;
				num_messages = value;
				RaisePropertyChanged(nameof(ButtonToolTip));
				RaisePropertyChanged(nameof(NumMessages));
			}
		}
		private int total_messages;
		public int TotalMessages
		{
			get => total_messages;
			private set
			{
				if (Equals(total_messages, value))
					return;
				total_messages = value;
				RaisePropertyChanged(nameof(ButtonToolTip));
				RaisePropertyChanged(nameof(TotalMessages));
			}
		}
		/// <summary>
		/// For example, with 40 shown of 250 stored, the text is the translated "Log" followed by
		/// "40/ 250".
		/// </summary>
		public string ButtonToolTip => transtext["Log"] + " " + NumMessages + "/ " + TotalMessages;





		/// <summary>
		/// Has a side effect: a source seen for the first time is added to Sources, enabled
		/// according to the saved allowed list. The message is then rejected for a disabled source,
		/// for a time before either bound, or for search text not found in its full string.
		/// </summary>
		private bool MatchFilter(LogMessage msg)
		{
			var src = Sources.FirstOrDefault(s => s.Name == msg.Source);
			if (src == null)
			{
				src = new LogSource(msg.Source);
				Sources.Add(src);
			}
			if (!src.Enabled)
				return false;
			if (msg.Time < TimeOffset || msg.Time < TimeOffset1)
				return false;
			if (!TextUtilities.IsNullOrEmpty(Search) && msg.ToString().IndexOf(search_lower, StringComparison.CurrentCultureIgnoreCase) < 0)
				return false;
			return true;
		}
		private void ApplyFilter()
		{
			// numOut counts messages that stop matching, numIn those that start matching.
			int numOut = 0, numIn = 0;
			foreach (var msg in Messages)
			{
				var is_match = MatchFilter(msg);
				if (msg.Matched && !is_match)
					numOut++;
				else if (!msg.Matched && is_match)
					numIn++;
				msg.Matched = is_match;
			}
			if (numIn == 0 && numOut == 0)
				return;
			// When messages only leave, and fewer than 100 of them, removing them from the view in
			// place is enough. An entering message must take its position from Messages, so that
			// case, like a large removal, rebuilds the view in order. For example, 30 leaving and
			// none entering removes in place; 150 leaving or one entering rebuilds.
			if (numIn == 0 && numOut < 100)
			{
				using (var _ = FilteredMessages.DelayNotifications())
					_.RemoveWhere(msg => !msg.Matched);
			}
			else
				RebuildFilteredFromScratch();
			EnsureLessThanMaxMessages();
			UpdateCounts();
		}
		private void RebuildFilteredFromScratch()
		{
			using (var _ = FilteredMessages.DelayNotifications())
				_.Clear();
			using (var _ = FilteredMessages.DelayNotifications())
				_.AddRange(Messages.Where(msg => msg.Matched));
		}
		private void EnsureLessThanMaxMessages()
		{
			if (Messages.Count > MaxMessages)
			{
				// Trims the oldest entries at the front by at least a tenth of the cap, so
				// trimming does not recur on every new message. For example, with a cap of 1000
				// and 1005 stored, Max(5, 100) removes 100, leaving 905. The view is rebuilt
				// because removed messages may still be in it.
				Messages.RemoveRange(0, Math.Max(Messages.Count - MaxMessages, MaxMessages / 10));
				RebuildFilteredFromScratch();
			}
		}
		private void UpdateCounts()
		{
			TotalMessages = Messages.Count;
			NumMessages = FilteredMessages.Count;
		}
		internal void OnFilterChanged() => ApplyFilter();
		internal void OnMessagesReceived(IEnumerable<string> msgs)
		{
			var list = new List<LogMessage>(msgs.Count());
			foreach (var msg in msgs)
			{
				// Expects a line like "YYYY-MM-DD hh:mm:ss.fraction source text". The regex yields
				// nine groups: seven numeric date and time parts, then the source as the first
				// word after the time, then the rest as the message. Lines that don't fit are
				// skipped, and the fraction digits are read as a whole number of milliseconds.
				var kv = TextUtilities.RegexMatch(msg, regex);
				if (kv.Count == 9 &&
					int.TryParse(kv[0], out var year) &&
					int.TryParse(kv[1], out var month) &&
					int.TryParse(kv[2], out var day) &&
					int.TryParse(kv[3], out var hour) &&
					int.TryParse(kv[4], out var minute) &&
					int.TryParse(kv[5], out var second) &&
					int.TryParse(kv[6], out var milliseconds))
				{
					var thismsg = new LogMessage();
					thismsg.Message = kv[8];
					thismsg.Source = kv[7];
					thismsg.Time = new DateTime(year, month, day, hour, minute, second, milliseconds);
					// Messages older than the period bound are not stored; MatchFilter rejects
					// them against the same bound, so they never reach the view either.
					if (thismsg.Time >= TimeOffset)
						Messages.Add(thismsg);
					thismsg.Matched = MatchFilter(thismsg);
					if (thismsg.Matched)
						list.Add(thismsg);
				}
			}
			// Even when nothing new is shown, Messages may have grown, so the counts are still
			// updated.
			if (list.IsNullOrEmpty())
			{
				UpdateCounts();
				return;
			}
			using (var _ = FilteredMessages.DelayNotifications())
				_.AddRange(list);
			EnsureLessThanMaxMessages();
			UpdateCounts();
		}
		internal void Clear()
		{
			Messages.Clear();
			FilteredMessages.Clear();
			UpdateCounts();
		}

		private static Regex regex = new Regex(@"^\s*?([0-9][0-9][0-9][0-9])-([0-9][0-9])-([0-9][0-9])\s+?([0-9][0-9]):([0-9][0-9]):([0-9][0-9])\.([0-9]*?)\s+?(.*?)\s+?(.*)$");




		/// <summary>
		/// True while the SetTimeOffset1ToNow cut-off is active; ShowAll clears it.
		/// </summary>
		public bool IsShowAllEnabled => TimeOffset1 != DateTime.MinValue;
		/// <summary>
		/// Hides every message timestamped before this moment; newer ones still arrive and show.
		/// </summary>
		internal void SetTimeOffset1ToNow()
		{
			TimeOffset1 = DateTime.Now;
			ApplyFilter();
			base.RaisePropertyChanged(nameof(IsShowAllEnabled));
		}
		internal void ShowAll()
		{
			TimeOffset1 = DateTime.MinValue;
			ApplyFilter();
			base.RaisePropertyChanged(nameof(IsShowAllEnabled));
		}

	}
}
