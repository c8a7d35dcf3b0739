/*
 * Shows the print queue's jobs as thumbnails in a wrapping list box and maps mouse, touch, key and
 * context-menu input onto the queue and its server: opening a preview, deleting, renaming,
 * toggling permanence, estimating, exporting and editing settings. Most actions act on the list
 * box's current selection, while some act on the job whose element raised the event, found through
 * GetJob from that element's DataContext. A pages popup is opened from a job's page button and
 * closed by Return, Escape, a double-click on a page or the list taking focus. Selection changes
 * are tracked so that a cleared selection falls back to a nearby item.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Control.View.Controls;
using Control.View.Dialogs;
using Control.ViewModel;
using CommonCS;
using GalaSoft.MvvmLight.Ioc;
using Point = System.Windows.Point;
using Thread = System.Threading.Thread;
using WF = System.Windows.Forms;

namespace Control.View.Panels
{
	public partial class ThumbsView
	{
		/// <summary>
		/// Time since the previous touch; it is never started until the first tap, so an Elapsed of
		/// zero marks that first tap.
		/// </summary>
		private readonly Stopwatch _doubleTapStopwatch = new Stopwatch();
		private Point _lastTapLocation;
		/// <summary>
		/// Last non-negative selected index, kept so an emptied selection can be restored; -1 when
		/// the list has no items.
		/// </summary>
		private int lastSelectedIndex = -1;

		public ThumbsView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Yields null when the sender is not a FrameworkElement or its DataContext is not a Job,
		/// and every caller returns early on that null.
		/// </summary>
		private Job GetJob(object frameworkElement)
		{
			var fe = frameworkElement as FrameworkElement;
			return fe?.DataContext as Job;
		}

		/// <summary>A press inside a job (its pin, page count or name too, which take the press) selects the job first.</summary>
		private void Item_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var job = GetJob(sender);
			if (job != null && Keyboard.Modifiers == ModifierKeys.None && !listBox.SelectedItems.Contains(job))
				listBox.SelectedItem = job;
		}

		private void Thumbnail_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// A second click within the system double-click time opens the job's preview.
			if (e.ClickCount >= 2)
				OnMenuItem_Open(sender, null);
		}

		/// <summary>
		/// Both checks update the stored point and restart the stopwatch, so each tap becomes the
		/// reference for the next. For example, a tap 30 units from the last one and 0.5 s after it
		/// counts; one 0.8 s later or 50 units away does not.
		/// </summary>
		private bool IsDoubleTap(TouchEventArgs e)
		{
			Point tapPoint = e.GetTouchPoint(this).Position;
			bool isInTapRadius = (tapPoint - _lastTapLocation).Length < 40;
			_lastTapLocation = tapPoint;
			TimeSpan elapsed = _doubleTapStopwatch.Elapsed;
			_doubleTapStopwatch.Restart();
			bool isInTimeRange = !(elapsed == TimeSpan.Zero
			                       || elapsed >= TimeSpan.FromSeconds(.7));
			return isInTapRadius && isInTimeRange;
		}
		private void Thumbnail_OnPreviewTouchDown(object sender, TouchEventArgs e)
		{
			if (IsDoubleTap(e))
				OnMenuItem_Open(sender, null);
		}

		private void ListBox_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Delete:
					OnMenuItem_Delete(sender, null);
					break;
				case Key.F2:
					OnMenuItem_Rename(sender, null);
					break;
			}
		}

		private PrintQueue PrintQueue => (DataContext as MainWindowVM)?.Server?.PrintQueue;

		private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Runs only when the view becomes visible while the queue's selected job is a dummy
			// job.
			if (!(e.NewValue is bool && (bool) e.NewValue) ||
			    PrintQueue == null || !PrintQueue.SelectedJob.IsDummyJob)
				return;

			// Get number of items in rows (count until the items are one wrapped one).
			int itemsInColumn = 0;
			var topticksBefore = Double.MinValue;
			for (var i = 0; i < listBox.Items.Count; i++)
			{
				var item = listBox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
				if (item == null) continue;
				// A container placed higher on screen than the one before means the wrap has moved
				// to the next column, so the count stops there.
				var topticksAfter = item.PointToScreen(new Point(0, 0)).Y;
				if (topticksAfter < topticksBefore)
					break;
				topticksBefore = topticksAfter;
				++itemsInColumn;
			}

			// If none or all items are in one column then do nothing.
			if (itemsInColumn == 0 || itemsInColumn == listBox.Items.Count)
				return;

			var scrollViewer = listBox.GetFirstChildOfType<ScrollViewer>();
			if (scrollViewer != null)
				scrollViewer.ScrollToHorizontalOffset(Math.Max(0,PrintQueue.Jobs.IndexOf(PrintQueue.SelectedJob)/itemsInColumn -2));
		}

		private void ScrollLeft_OnClick(object sender, RoutedEventArgs e)
		{
			var wrapPanel = listBox.GetFirstChildOfType<VirtualizingWrapPanel1>();
			wrapPanel?.LineLeft();
		}

		private void ScrollRight_OnClick(object sender, RoutedEventArgs e)
		{
			var wrapPanel = listBox.GetFirstChildOfType<VirtualizingWrapPanel1>();
			wrapPanel?.LineRight();
		}

		private void OnMenuItem_Open(object sender, RoutedEventArgs e)
		{
			var job = GetJob(sender);
			if (job == null)
				return;
			// Selecting the job first makes the preview show this job once the view mode switches.
			PrintQueue.SelectedJob = job;
			PrintQueue.Server.UIVM.ViewMode = MainWindowUIVM.ViewModes.PREVIEW;
		}

		private void OnMenuItem_Delete(object sender, RoutedEventArgs e)
		{
			var count = listBox.SelectedItems.Count;
			if (count == 0)
				return;
			var transtext = App.VM.transtext;
			// Deletion goes ahead if at least one selected job is not permanent, and only those
			// non-permanent jobs are sent to the server after a yes.
			var jobs = listBox.SelectedItems.Cast<Job>();
			if(jobs.All(job => job.Permanent))
			{
				PELVEBEXMessageBox.Show(transtext["thumbs-cant-delete-perm"], (result, text) => { });
				return;
			}

			PELVEBEXMessageBox.AskYesNo(
				count == 1
					? string.Format(transtext["areyousure-delete-job-single"], jobs.First().Name)
					: string.Format(transtext["areyousure-delete-job-many"], count), result =>
					{
						if (!result)
							return;
						u.Try(transtext["Deleting"], () =>
						                             PrintQueue.Server.Delete(jobs.Where(job => !job.Permanent)));
					});
		}

		private void OnMenuItem_Rename(object sender, RoutedEventArgs e)
		{
			// Renaming works only with exactly one selection; it finds the selected container's
			// EditableTextBlock and puts it into edit mode.
			if (listBox.SelectedItems.Count != 1)
				return;

			var txt = listBox.EnumerateChildren()
				.Where(child => child is ListBoxItem)
				.Select(child => new {child, item = child as ListBoxItem})
				.Where(a => a.item.IsSelected)
				.Select(a => a.item.GetFirstChildOfType<EditableTextBlock>())
				.FirstOrDefault();

			if (txt != null)
				txt.IsInEditMode = true;
		}
		private void OnMenuItem_Settings(object sender, RoutedEventArgs e)
		{
			var job = GetJob(sender);
			if (job == null)
				return;

			// The wait cursor is set now, and the settings call is queued at SystemIdle so the
			// dispatcher handles pending work before the edit starts.
			WF.Application.UseWaitCursor = true;
			Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
			{
			    await App.VM.Server.EditSettingsAsync(job);
			}), System.Windows.Threading.DispatcherPriority.SystemIdle);
		}

		private void OnMenuItem_TogglePermanent(object sender, RoutedEventArgs e)
		{
			if (listBox.SelectedItems.Count == 0)
				return;

			var job = GetJob(sender);
			if (job == null)
				return;

			var jobs = listBox.SelectedItems.Cast<Job>();
			// Every selected job gets the opposite of the clicked job's current state, so a mixed
			// selection becomes uniform.
			u.Try(App.VM.transtext["Changing Permanent status"], 
				async () => await PrintQueue.Server.SetPermanentAsync(jobs, !job.Permanent));
		}

		private void OnMenuItem_Materials(object sender, RoutedEventArgs e)
		{
			GetJob(sender);
		}

		private void OnMenuItem_History(object sender, RoutedEventArgs e)
		{
			GetJob(sender);
		}

		private void OnMenuItem_Estimate(object sender, RoutedEventArgs e)
		{
			if (listBox.SelectedItems.Count == 0)
				return;

			var job = GetJob(sender);
			if (job == null)
				return;

			var jobs = listBox.SelectedItems.Cast<Job>();
			// Estimation runs once per page of every selected job, and the silent wrapper handles
			// each page's failure on its own.
			foreach(var j in jobs)
				foreach (var p in j.Pages)
					u.TrySilent(job.transtext["Estimating"], p.ProcessEstimateClick);
		}

		private void PermanentPushPin_OnClick(object sender, RoutedEventArgs e)
		{
			OnMenuItem_TogglePermanent(sender, null);
		}

		private void OnMenuItem_Export(object sender, RoutedEventArgs e)
		{
			var job = GetJob(sender);
			if (job == null)
				return;
			u.Try(job.transtext["Exporting"], () => PrintQueue.Server.Export(job));
		}

		private void ButtonPages_OnClick(object sender, RoutedEventArgs e)
		{
			var job = GetJob(sender);
			if (job == null) return;
			PrintQueue.SelectedJob = job;
			// The popup is anchored to the clicked button, and each click toggles it open or
			// closed.
			pagesPopup.PlacementTarget = sender as UIElement;
			pagesPopup.IsOpen = !pagesPopup.IsOpen;
		}

		private void ThumbsView_OnKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Return:
				case Key.Escape:
					pagesPopup.IsOpen = false;
					break;
			}
		}

		private void page_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ClickCount >= 2)
				pagesPopup.IsOpen = false;
		}

		private void ListBox_OnGotFocus(object sender, RoutedEventArgs e)
		{
			pagesPopup.IsOpen = false;
		}

		private void OnMenuItem_SelectAll(object sender, RoutedEventArgs e)
		{
			listBox.SelectAll();
		}

		private void OnMenuItem_UnselectAll(object sender, RoutedEventArgs e)
		{
			listBox.UnselectAll();
		}

		private void ListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (listBox.Items.Count == 0)
			{
				lastSelectedIndex = -1;
			}
			else if (listBox.SelectedIndex >= 0)
			{
				lastSelectedIndex = listBox.SelectedIndex;
			}
			else
			{
				// When items remain but the selection became empty, the stored index is passed
				// through Limit with the bounds 0 and Count - 1 and reselected, so the choice
				// stays near where it was.
				lastSelectedIndex = lastSelectedIndex.Limit(0, listBox.Items.Count - 1);
				listBox.SelectedIndex = lastSelectedIndex;
			}
		}
	}
}
