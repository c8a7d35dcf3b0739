/*
 * Holds one print-queue job as a view-model: a parameter key/value store plus typed,
 * change-notifying properties derived from it (id, name, model, print area, material, pages, info
 * and search text). Incoming data arrives through the Params setter. It merges the parameters,
 * copies them into the typed properties, resizes the page list, rebuilds the info text and
 * refreshes the estimator laser choices. User edits flow the other way through SetParamByUser,
 * which writes Params, bumps Version and records the change in the server's print queue. Version
 * against LastSentVersion shows whether local edits are still unsent.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using CommonCS;
using Control.View;
using Imported;
using System.Xaml;
using xc = System.Xml;
using System.Xml;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using TextBox = System.Windows.Controls.TextBox;
using System.Globalization;
using System.Drawing.Printing;
using Brushes = System.Windows.Media.Brushes;
using Rect = System.Windows.Rect;

namespace Control.ViewModel
{
	public class Job : ViewModelBaseApp
	{
		/// <summary>
		/// Keys into Params: keyPerm holds the permanent flag as "0" or "1", and keyId holds the
		/// job id, read as hex by the Params setter.
		/// </summary>
		public const string keyPerm = "Perm";
		public const string keyId = "Id";
		public const string keyPage = "Page";

		private ModelInfo modelInfo;
		public Action<Page> OnPageChanged;
		/// <summary>
		/// Version counts local edits; LastSentVersion copies it in UpdateSentVersion, so the two
		/// differ while edits are unsent.
		/// </summary>
		private int version;
		private int lastSentVersion;
		private double w;
		private double h;
		private FIXTURE_TYPES fixtureType;
		private int selectedPageIndex;
		/// <summary>
		/// Shared job created on first use by DummyJob; SelectedPage borrows its first page when
		/// this job has none.
		/// </summary>
		private static Job dummyJob;
		private bool isDummyJob;
		private int index;
		private uint id;
		private string info;
		/// <summary>
		/// Units setting in force when info was last built; the Info getter compares it with the
		/// current setting and rebuilds on a mismatch.
		/// </summary>
		private bool infoCreatedWhenMetric;
		private string errorsText;
		private bool pagesViewOpen;
		private bool fromMaterial;
		private uint materialCode;
		private string name;
		private int estimatorLaserIndex1;
		private int estimatorLaserIndex2;
		private int estimatorLaserIndex3;

		public ModelInfo ModelInfo
		{
			get { return modelInfo; }
			private set
			{
				if (ReferenceEquals(modelInfo, value)) return;
				modelInfo = value;
				RaisePropertyChanged("Info");
				RaisePropertyChanged("InfoPlusPageInfo");
				RaisePropertyChanged("ModelInfo");
			}
		}
		public int Version
		{
			get { return version; }
			private set
			{
				if (Equals(version, value)) return;
				version = value;
				RaisePropertyChanged("Version");
			}
		}
		public int LastSentVersion
		{
			get { return lastSentVersion; }
			private set
			{
				if (Equals(lastSentVersion, value)) return;
				lastSentVersion = value;
				RaisePropertyChanged("LastSentVersion");
			}
		}
		/// <summary>
		/// Called by SetParamByUser after each accepted user change.
		/// </summary>
		public void BumpVersion()
		{
			Version++;
		}
		public void UpdateSentVersion()
		{
			LastSentVersion = Version;
		}

		/// <summary>
		/// Incoming parameter sets are merged into this store by the Params setter, so params_
		/// itself is never replaced there.
		/// </summary>
		private KVS params_ = new KVS();
		private readonly List<Page> pages = new List<Page>();
		/// <summary>
		/// Starts at 1 to match the single page the constructor adds.
		/// </summary>
		private int pageCount = 1;
		/// <summary>
		/// Lower-cased name, model, info and creation time, searched by Match.
		/// </summary>
		private string searchString = string.Empty;
		/// <summary>
		/// Material name the info text was last built with, so UpdateMaterialName can skip
		/// rebuilding when it has not changed.
		/// </summary>
		private string prevMaterialName = string.Empty;

		/// <summary>
		/// Sets defaults: id 1000, a 24 by 12 print area, an invalid model and one page. The name
		/// is assigned through its field, so no user parameter change is recorded.
		/// </summary>
		public Job()
		{
			OnPageChanged = doNothing;
			Id = 1000;
			name = "";
			ModelInfo = new ModelInfo(Model.Invalid);
			W = 24;
			H = 12;
			pages.Add(new Page(this, 0));
		}
		public Job(Action<Page> onPageChanged) : this()
		{
			OnPageChanged = onPageChanged;
		}
		/// <summary>
		/// Chains through the callback constructor, so a dummy job also gets the default single
		/// page.
		/// </summary>
		public Job(bool bDummy) : this(doNothing) { IsDummyJob = bDummy; }


		#region sample jobs

		/// <summary>
		/// Sample id is i + 1000, e.g. i = 3 gives id 1003, shown as "3EB".
		/// </summary>
		public static Job MakeSample(int i)
		{
			return new Job(doNothing)
			{
				Name = "Sample Job " + i,
				Id = (uint)(i + 1000),
				ModelInfo = new ModelInfo(Model.VL230)
			};
		}

		#endregion
		// when the user changes a value (eg MaterialCode or (connected) Id), we add it to the params_ and to the Params.KVS in the print-queue record.
		public void SetParamByUser(string key, string value)
		{
			// only do actual changes by users

			if (TextUtilities.IsNullOrEmpty(key) || value == null || IsDummyJob)
				return;
			// With no view-model or server there is no print queue to report to, so the change is
			// dropped and Version is left alone.
			if (App.VM == null || App.VM.Server == null)
				return;
			// TryGetValue leaves curValue null for a missing key, so any new key with a non-null
			// value counts as a change, while an unchanged value returns without a bump.
			string curValue;
			Params.TryGetValue(key, out curValue);
			if (curValue == value)
				return;
			Params[key] = value;
			BumpVersion(); // we've changed the job locally, i.e. made it out of sync with the server.

			// The change is queued with the number of the currently selected page.
			Server.PrintQueue.AddModifiedParam(this.Id, key, value, this.SelectedPage.PageNo);
		}

		#region printarea dims
		/// <summary>
		/// Print area dimensions, set only by the constructor and the Params setter.
		/// </summary>
		public double W
		{
			get { return w; }
			private set
			{
				if (Equals(w, value)) return;
				w = value;
				RaisePropertyChanged("W");
			}
		}
		public double H
		{
			get
			{
				return h;
			}
			private set
			{
				if (Equals(h, value)) return;
				h = value;
				RaisePropertyChanged("H");
			}
		}
		#endregion


		public FIXTURE_TYPES FixtureType
		{
			get
			{
				return fixtureType;
			}
			private set
			{
				if (Equals(fixtureType, value)) return;
				fixtureType = value;
				RaisePropertyChanged("FixtureType");
			}
		}
		/// <summary>
		/// An assignment of the same instance is ignored. An incoming set whose hex id is 0 is not
		/// merged, and only the notifications run. The merge comes first because most typed
		/// properties read params_ afterwards. Id and Name read the incoming set. prevMaterialName
		/// is stored before the info text is rebuilt. ModelInfo must be set before the estimator
		/// indexes are updated, because that update compares it with the connected machine's model.
		/// </summary>
		public KVS Params
		{
			get { return params_; }
			set
			{
				if (params_ == value) return;
				uint rid = value.GetHex(keyId);
				if (rid != 0)
				{
					params_.Merge(value);
					Id = rid;
					Name = value.GetString("Name");
					ModelInfo = new ModelInfo((Model)params_.GetInt("ModelType"));
					W = params_.GetDouble("W");
					H = params_.GetDouble("H");
					FromMaterial = params_.GetBool("FromMaterial");
					MaterialCode = params_.GetUInt("MaterialCode");
					prevMaterialName = MaterialName;
					ParsePages();
					CreateInfoAndSearchString();
					UpdateSelectedEstimatorIndexes(Server.ConnectedMachine);
				}
				RaisePropertyChanged(nameof(Permanent));
				RaisePropertyChanged(nameof(PermanentByUser));
				RaisePropertyChanged(nameof(CreationTime));
				RaisePropertyChanged(nameof(CreationTimeString));
				RaisePropertyChanged(nameof(ShowCreationTime));
				RaisePropertyChanged(nameof(Info));
				RaisePropertyChanged(nameof(InfoPlusPageInfo));
				RaisePropertyChanged(nameof(Params));
            }
		}

		public List<Page> Pages
		{
			get { return pages; }
		}

		/// <summary>
		/// Besides raising notifications, each change is pushed to the server's preview view-model.
		/// </summary>
		public int PageCount
		{
			get { return pageCount; }
			private set
			{
				if (pageCount == value) return;
				pageCount = value;
				RaisePropertyChanged(nameof(PageIndexSlashPageCount));
				RaisePropertyChanged(nameof(PageCountString));
				RaisePropertyChanged(nameof(PageIndexOutOfPageCount));
				RaisePropertyChanged(nameof(PageCount));
				Server.PreviewVM.PageCount = pageCount;
			}
		}
		public bool IsMultipage
		{
			get
			{
				return Pages.Count > 1;
			}
		}
		/// <summary>
		/// Out-of-range values are ignored: with 3 pages, -1 and 3 leave the selection unchanged.
		/// After the notifications, the newly selected page's number is stored and OnPageChanged
		/// receives it.
		/// </summary>
		public int SelectedPageIndex
		{
			get { return selectedPageIndex; }
			set
			{
				if (selectedPageIndex == value || value < 0 || value >= Pages.Count) return;
				selectedPageIndex = value;
				RaisePropertyChanged(nameof(SelectedPageIndexPlus1));
				RaisePropertyChanged(nameof(SelectedPage));
				RaisePropertyChanged(nameof(InfoPlusPageInfo));
				RaisePropertyChanged(nameof(PageIndexSlashPageCount));
				RaisePropertyChanged(nameof(PageCountString));
				RaisePropertyChanged(nameof(PageIndexOutOfPageCount));
				RaisePropertyChanged(nameof(SelectedPageIndex));
				SelectedPage.PageId.pageNo = selectedPageIndex;
				OnPageChanged(SelectedPage);
			}
		}
		/// <summary>
		/// One-based view of the selection; setting 0 maps to -1 and is rejected by
		/// SelectedPageIndex.
		/// </summary>
		public int SelectedPageIndexPlus1
		{
			get { return SelectedPageIndex + 1; }
			set
			{
				if (Equals(SelectedPageIndexPlus1, value)) return;
				SelectedPageIndex = value - 1;
				RaisePropertyChanged(nameof(SelectedPageIndexPlus1));
			}
		}
		/// <summary>
		/// Falls back to the dummy job's first page, which its constructor creates, when this job
		/// has no pages.
		/// </summary>
		public Page SelectedPage
		{
			get
			{
				if (Pages.Count == 0)
					return DummyJob.Pages[0];
				return Pages[SelectedPageIndex];
			}
		}


		public static Job DummyJob
		{
			get
			{
				if (dummyJob == null)
					dummyJob = new Job(true);
				return dummyJob;
			}
		}
		public bool IsDummyJob
		{
			get { return isDummyJob; }
			private set
			{
				if (Equals(isDummyJob, value)) return;
				isDummyJob = value;
				RaisePropertyChanged("IsNotADummyJob");
				RaisePropertyChanged("IsDummyJob");
			}
		}
		public bool IsNotADummyJob
		{
			get
			{
				return !IsDummyJob;
			}
		}
		public int Index
		{
			get { return index; }
			set
			{
				if (Equals(index, value)) return;
				index = value;
				RaisePropertyChanged("IndexString");
				RaisePropertyChanged("Index");
			}
		}
		/// <summary>
		/// One-based display form of the zero-based Index.
		/// </summary>
		public string IndexString
		{
			get { return (Index + 1).ToInvariantString(); }
		}
		/// <summary>
		/// SetParamByUser runs before the field is updated, so a user rename is recorded in Params
		/// and queued. Dummy jobs and unchanged values are filtered out inside it.
		/// </summary>
		public string Name
		{
			get { return name; }
			set
			{
				if (name == value) return;
				SetParamByUser("Name", value);
				name = value;
				RaisePropertyChanged("Info");
				RaisePropertyChanged("InfoPlusPageInfo");
				RaisePropertyChanged("Name");
			}
		}
		public uint Id
		{
			get { return id; }
			set
			{
				if (Equals(id, value)) return;
				id = value;
				RaisePropertyChanged("IdString");
				RaisePropertyChanged("Info");
				RaisePropertyChanged("InfoPlusPageInfo");
				RaisePropertyChanged(keyId);
			}
		}
		/// <summary>
		/// Upper-case hex with no prefix, e.g. 1000 gives "3E8"; StringToId reverses it.
		/// </summary>
		public static string IdToString(uint id)
		{
			return id.ToString("X", CultureInfo.InvariantCulture);
		}
		public string IdString
		{
			get { return IdToString(Id); }
		}

		/// <summary>
		/// Writes params_ directly, with no version bump or queue entry, and raises the
		/// notification even when the value is unchanged.
		/// </summary>
		public bool Permanent
		{
			// used at the server.
			get { return 0 != Params.GetInt(keyPerm); }
			set
			{
				if (this.Permanent != value)
					params_[keyPerm] = value ? "1" : "0";
				RaisePropertyChanged(nameof(Permanent));
			}
		}
		/// <summary>
		/// The change goes through SetParamByUser to be queued. params_ is then written again so
		/// the flag is still stored when SetParamByUser returns early, e.g. for a dummy job or
		/// without a server.
		/// </summary>
		public bool PermanentByUser
		{
			// used at client, and is send to server as a 'param' on a normal paramchange.
			get { return 0 != Params.GetInt(keyPerm); }
			set
			{
				if (this.Permanent != value)
				{
					SetParamByUser(keyPerm, value ? "1" : "0");
					params_[keyPerm] = value ? "1" : "0";
				}
				RaisePropertyChanged(nameof(PermanentByUser));
			}
		}
		/// <summary>
		/// Built from the TimeStamp.w* parameters. A year of 0 means no timestamp. Impossible
		/// parts, such as month 0, make the DateTime constructor throw, and the result is then
		/// null.
		/// </summary>
		private DateTime? CreationTime
		{
			get
			{
				var year = Params.GetInt("TimeStamp.wYear");
				if (year != 0)
				{
					int month = Params.GetInt("TimeStamp.wMonth");
					int day = Params.GetInt("TimeStamp.wDay");
					int hour = Params.GetInt("TimeStamp.wHour");
					int minute = Params.GetInt("TimeStamp.wMinute");
					int second = Params.GetInt("TimeStamp.wSecond");
					try
					{
						return new DateTime(year, month, day, hour, minute, second);
					}
					catch (Exception)
					{
						// invalid timestamp: no creation time
					}
				}
				return null;
			}
		}

		public string CreationTimeString
		{
			get
			{
				if (!CreationTime.HasValue)
					return string.Empty;
				return CreationTime.Value.ToString("f", CultureInfo.CurrentCulture);
			}
		}

		public bool ShowCreationTime
		{
			get
			{   // hide creation time if we know there was no timestamp
				// Both the formatted string and the year must be present.
				return !TextUtilities.IsNullOrEmpty(CreationTimeString) && Params.GetInt("TimeStamp.wYear") != 0;
			}
		}

		[ShouldRefreshOnUnitsChange]
		public string Info
		{
			// Rebuilt lazily on read when the units setting has changed since the last build,
			// because thickness is formatted in the current units.
			get
			{
				// rebuild when the units setting has changed

				if (infoCreatedWhenMetric != Server.SystemSettings.Metric)
				{
					infoCreatedWhenMetric = Server.SystemSettings.Metric;
					CreateInfoAndSearchString();
				}
				return info;
			}
			set
			{
				if (string.Equals(info, value, StringComparison.Ordinal)) return;
				info = value;
				RaisePropertyChanged("InfoPlusPageInfo");
				RaisePropertyChanged("Info");
			}
		}
		/// <summary>
		/// Appends the selected page's info on a new line only when it is non-empty.
		/// </summary>
		public string InfoPlusPageInfo
		{
			get
			{
				return Info +
					(TextUtilities.IsNullOrEmpty(SelectedPage.Info) ? string.Empty : "\n" + SelectedPage.Info); ;
			}
		}
		/// <summary>
		/// Parses hex; TryParse yields 0 on failure, so "1F" gives 31 and "xyz" gives 0.
		/// </summary>
		internal static uint StringToId(string s)
		{
			uint id;
			uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id);
			return id;
		}
		/// <summary>
		/// An empty search matches every job. searchString is lower-case and search is not
		/// lower-cased here, so only lower-case letters in search can match. "#n" compares with the
		/// zero-based Index, so "#2" matches the job whose IndexString is "3".
		/// </summary>
		public bool Match(string search)
		{
			return
				TextUtilities.IsNullOrEmpty(search) ||
				searchString.Contains(search) ||
				(search == "#" + Index.ToInvariantString());
		}
		/// <summary>
		/// Pulls the selection back into the page range after the page list has shrunk or grown.
		/// </summary>
		void EnsureSelectedPage()
		{
			SelectedPageIndex = SelectedPageIndex.Limit(0, Pages.Count - 1);
		}
		/// <summary>
		/// Trims or extends the page list at its end to the clamped PageCount. Only the page named
		/// by PageNo is parsed from this parameter set, and the other pages keep their earlier
		/// contents. Then the count is published and the selection is brought back into range.
		/// </summary>
		void ParsePages()
		{
			int pageCount = Params.GetInt("PageCount").Limit(1, 1000);
			while (pages.Count > pageCount)
				// delete the ones at the end
				pages.RemoveAt(pages.Count - 1);
			while (pages.Count < pageCount)
				// make new ones at the end
				pages.Add(new Page(this, pages.Count));

			int pageNo = Params.GetInt("PageNo");
			pages[pageNo].Parse(Params, pageNo, SelectedPageIndex);
			PageCount = pageCount;
			EnsureSelectedPage();
		}
		/// <summary>
		/// Turns the known parameter keys into labelled items with a priority, sorts them with
		/// lower priorities first, drops empty values and joins them one per line with upper-cased
		/// labels. Errors go separately into ErrorsText. This method also sets FixtureType as a
		/// side effect.
		/// </summary>
		void CreateInfoAndSearchString()
		{
			List<ListItem> l = new List<ListItem>(params_.Count);

			Action<string, string, int> add = (key, val, priority) =>
			{
				l.Add(new ListItem { Key = key, Value = val, Priority = priority });
			};

			// add whether it's frommaterial 
			if (FromMaterial && MaterialCode != 0)
				add(transtext["material"], MaterialName, 1);

			string yes = transtext["yes"];
			SystemSettings settings = Server.SystemSettings;
			foreach (var pair in params_)
			{
				// Every value is read as an int and as a bool up front; each case uses whichever
				// form it needs.
				var val = Params.GetInt(pair.Key);
				bool isOn = Params.GetBool(pair.Key);
				string str = string.Empty;
				switch (pair.Key)
				{
					case "MaterialThickness":
						double thickness = Params.GetDouble(pair.Key);
						if (thickness == 0)
							break;
						add(transtext["thickness"], settings.CoordToString(thickness, true) + " " + settings.UnitsText, 1);
						break;
					case "LaserMode":
						switch ((LASER_MODES)val)
						{
							case LASER_MODES.LASER_GATED:
								str = transtext["fiber"];
								break;
							case LASER_MODES.LASER_CO2SW:
								str = transtext["CO2 9.3 um"];
								break;
						}
						add(transtext["laser"], str, 3);
						break;
					case "PrintMode":
						switch ((PRINT_MODES)val)
						{
							case PRINT_MODES.PRINTMODE_CLIPART:
								str = transtext["clipart"];
								break;
							case PRINT_MODES.PRINTMODE_3D:
								str = transtext["3D"];
								break;
							case PRINT_MODES.PRINTMODE_RUBBERSTAMP:
								str = transtext["rubberstamp"];
								break;
							case PRINT_MODES.PRINTMODE_SINGLERAST:
								str = transtext["single raster"];
								break;
							case PRINT_MODES.PRINTMODE_REDUCTION:
								str = transtext["reduction"];
								break;
						}
						add(transtext["print mode"], str, 4);
						break;
					case "FixtureType":
						FixtureType = (FIXTURE_TYPES)val;
						switch ((FIXTURE_TYPES)val)
						{
							case FIXTURE_TYPES.FIXTURE_ROTARY:
								str = transtext["rotary"];
								break;
							case FIXTURE_TYPES.FIXTURE_PINTABLE:
								str = transtext["pintable"];
								break;
							case FIXTURE_TYPES.FIXTURE_CUTTING:
								str = transtext["cutting"];
								break;
						}
						if (TextUtilities.IsNullOrEmpty(str))
							break;
						str = string.Format(
							transtext["fixture: {0} (height {1})"],
							str,
							Params.GetDouble("FixtureHeight"));
						// Rotary fixtures add circumference and steps; the stored circumference is
						// multiplied by 10 before display.
						if (val == 1) // rotary
							str += ", " + string.Format(
								transtext["circumference {0} mm, steps {1}"],
								Params.GetUInt("RotaryCircumfMMT") * 10,
								Params.GetUInt("RotarySteps"));
						str += " )";
						add(transtext["fixture"], str, 5);
						break;
					case "DitherType":
						if (val == 0)
							break;
						switch ((DITHER_TYPE)val)
						{
							case DITHER_TYPE.DITHER_ERRORDIFFUSION:
								str = transtext["error diffusion"];
								break;
							case DITHER_TYPE.DITHER_HALFTONE8X8:
								str = transtext["halftone"];
								break;
							case DITHER_TYPE.DITHER_BLACKANDWHITE:
								str = transtext["black & white"];
								break;
						}
						add(transtext["dither"], str, 3);
						break;
					case "VectorAcceleration":
						if (val == 0)
							break;
						add(transtext["vector acceleration"], val.ToString(), 1000);
						break;
					case "EnhanceType":
						switch ((RASTENHANCE_TYPES)val)
						{
							case RASTENHANCE_TYPES.RASTENHANCE_MANUAL:
								str = transtext["manual"];
								break;
							case RASTENHANCE_TYPES.RASTENHANCE_AUTOWMARGIN:
								str = transtext["auto with margin"];
								break;
							case RASTENHANCE_TYPES.RASTENHANCE_AUTONOMARGIN:
								str = transtext["auto no margin"];
								break;
						}
						add(transtext["enhance type"], str, 1000);
						break;
					case "EnhanceContrast":
						if (val == 0)
							break;
						add(transtext["enhance contrast"], val.ToString(), 1000);
						break;
					case "EnhanceDefinition":
						if (val == 0)
							break;
						add(transtext["Enhance definition"], val.ToString(), 1000);
						break;
					case "EnhanceDensity":
						if (val == 0)
							break;
						add(transtext["Enhance density"], val.ToString(), 1000);
						break;
					case "CenterImage":
						if (!isOn)
							break;
						add(transtext["center"], yes, 1000);
						break;
					case "ColorInverted":
						if (!isOn)
							break;
						add(transtext["color inverted"], yes, 1000);
						break;
					case "PageMirrored":
					case "Mirrored":
						if (!isOn)
							break;
						add(transtext["mirrored"], yes, 1000);
						break;
					case "PhotoMode":
						if (!isOn)
							break;
						add(transtext["photo mode"], yes, 1000);
						break;
					case "DualHead":
						if (!isOn)
							break;
						add(transtext["dual head"], yes, 100);
						break;
					case "SuperSpeed":
						if (!isOn)
							break;
						add(transtext["super-speed"], yes, 100);
						break;
					case "Texturize":
						if (!isOn)
							break;
						add(transtext["texturize"], yes, 1000);
						break;
					case "UseZPos":
						if (!isOn)
							break;
						add(transtext["use z-pos"], yes, 1000);
						break;
					case "PageCount":
						if (val <= 1)
							break;
						add(transtext["pages"], val.ToString(), 1);
						break;
					case "PrintDirection":
						if (val == 0)
							break;
						add(transtext["print direction"], transtext["up"], 10);
						break;
					case "MechTweak":
						if (val == 0)
							break;
						add(transtext["mech tweak"], val.ToString(), 1000);
						break;
					case "MergePages":
						if (!isOn)
							break;
						add(transtext["merge pages"], yes, 1000);
						break;
					case "LaserID1":
						if (val == 0)
							break;
						add(transtext["Laser 1"], val.ToString(), 10);
						break;
					case "LaserID2":
						if (val == 0)
							break;
						add(transtext["Laser 2"], val.ToString(), 10);
						break;
					case "LaserID3":
						if (val == 0)
							break;
						add(transtext["Laser 3"], val.ToString(), 10);
						break;
					// Bit flags: 0 shows "none", bit 1 adds nearest neighbor and bit 2 adds
					// inner-outer, so 3 produces both entries.
					case "VectorOptimizer":
						if (val == 0)
							add(transtext["vector optimizer"], "none", 100);
						if ((val & 1) != 0)
							add(transtext["vector optimizer"], "nearest neighbor", 100);
						if ((val & 2) == 0)
							break;
						add(transtext["vector optimizer"], "inner-outer", 100);
						break;
					case "MaterialOrigin":
						switch ((RecordOrigin)val)
						{
							// continue moves the foreach to the next key, so a standard origin
							// adds no entry at all.
							case RecordOrigin.RO_STD: continue;
							case RecordOrigin.RO_CUST:
								str = transtext["cutting"];
								break;
							case RecordOrigin.RO_DNLD:
								str = transtext["download"];
								break;
						}
						add(transtext["material origin"], str, 100);
						break;
					case "ImageDensity":
						// 48 shows nothing; other values are shown as an offset from 48, e.g. 50
						// shows "2".
						if (val == 48)
							break;
						add(transtext["image density"], (val - 48).ToString(), 10);
						break;
					case "ExhaustFactor":
						if (val != 0)
							add(transtext["exhaust factor"], val.ToInvariantString(), 1000);
						break;
				} // switch
			} // foreach

			{
				StringBuilder b = new StringBuilder();
				// Every key beginning with "Error" is a warning. At most five are listed, so seven
				// give five lines plus "And 2 more".
				var errors = params_.Where(pair => pair.Key.StartsWith("Error")).Select(pair => pair.Value).ToArray();
				if (errors.Any())
				{
					b.Append(transtext["Warnings"] + ":");
					for (int j = 0; j < errors.Length && j < 5; j++)
						b.Append("\n" + errors[j]);
					if (errors.Length > 5)
						b.Append("\n" + string.Format(transtext["And {0} more"], errors.Length - 5));
				}
				ErrorsText = b.ToString();
			}

			// Id and DAT get priority 10000, so they sort after every other item.
			add("id", IdString, 10000);
			string dat = params_.GetString("DAT");
			if (!TextUtilities.IsNullOrEmpty(dat)) add("DAT", dat, 10000);

			StringBuilder sb = new StringBuilder();
			string delim = string.Empty;
			l.Sort((item1, item2) => item1.Priority - item2.Priority);
			foreach (ListItem item in l)
			{
				if (TextUtilities.IsNullOrEmpty(item.Value))
					continue;
				sb.Append(delim + TextUtilities.ToFirstUpper(item.Key) + ": " + item.Value);
				delim = "\n";
			}
			Info = sb.ToString();
			// Lower-cased so that Match can use a plain substring test.
			searchString = (Name + ModelInfo.ModelName + Info + CreationTimeString).ToLower();
		}
		public string ErrorsText
		{
			get { return errorsText; }
			private set
			{
				if (string.Equals(errorsText, value, StringComparison.Ordinal)) return;
				errorsText = value;
				RaisePropertyChanged("ErrorsText");
			}
		}

		/// <summary>
		/// Does nothing on the first page; NextPage likewise stops at the last.
		/// </summary>
		internal void PrevPage()
		{
			if (SelectedPageIndex > 0)
				SelectedPageIndex--;
		}
		internal void NextPage()
		{
			if (SelectedPageIndex < Pages.Count - 1)
				SelectedPageIndex++;
		}
		public bool PagesViewOpen
		{
			get { return pagesViewOpen; }
			set
			{
				if (Equals(pagesViewOpen, value)) return;
				pagesViewOpen = value;
				RaisePropertyChanged("PagesViewOpen");
			}
		}

		public string PageIndexSlashPageCount
		{
			get { return (SelectedPageIndex + 1).ToInvariantString() + "/" + PageCount; }
		}
		public string PageCountString
		{
			get { return transtext["Page"] + " " + PageIndexSlashPageCount; }
		}
		public string PageIndexOutOfPageCount
		{
			get { return string.Format(transtext["Page {0} out of {1}"], SelectedPageIndex + 1, PageCount); }
		}
		public bool FromMaterial
		{
			get
			{
				return fromMaterial;
			}
			private set
			{
				if (Equals(fromMaterial, value)) return;
				fromMaterial = value;
				RaisePropertyChanged(nameof(Info));
				RaisePropertyChanged(nameof(InfoPlusPageInfo));
				RaisePropertyChanged("MaterialName");
				RaisePropertyChanged(nameof(FromMaterial));
			}
		}
		public uint MaterialCode
		{
			get
			{
				return materialCode;
			}
			private set
			{
				if (Equals(materialCode, value)) return;
				materialCode = value;
				RaisePropertyChanged(nameof(Info));
				RaisePropertyChanged(nameof(InfoPlusPageInfo));
				RaisePropertyChanged("MaterialName");
				RaisePropertyChanged(nameof(MaterialCode));
			}
		}
		/// <summary>
		/// Empty unless the job is from a material with a non-zero code. The lookup uses the code
		/// divided by 1000 in integer division, e.g. 12345 looks up 12.
		/// </summary>
		public string MaterialName
		{
			get
			{
				if (!FromMaterial || MaterialCode == 0) return string.Empty;
				return Server.GetMaterialName(MaterialCode / 1000);
			}
		}

		/// <summary>
		/// Rebuilds the info and search text only when the looked-up material name differs from the
		/// one last used.
		/// </summary>
		public void UpdateMaterialName()
		{
			string mn = MaterialName;
			if (mn == prevMaterialName)
				return;
			prevMaterialName = mn;
			CreateInfoAndSearchString();
		}


		#region estimator laser indexes
		// if the user has gone and changed the material estimator laser stuff, that goes here.
		public int EstimatorLaserIndex1
		{
			get { return estimatorLaserIndex1; }
			set
			{
				if (Equals(estimatorLaserIndex1, value)) return;
				estimatorLaserIndex1 = value;
				RaisePropertyChanged(nameof(EstimatorLaserIndex1));
			}
		}
		public int EstimatorLaserIndex2
		{
			get { return estimatorLaserIndex2; }
			set
			{
				if (Equals(estimatorLaserIndex2, value)) return;
				estimatorLaserIndex2 = value;
				RaisePropertyChanged(nameof(EstimatorLaserIndex2));
			}
		}
		public int EstimatorLaserIndex3
		{
			get { return estimatorLaserIndex3; }
			set
			{
				if (Equals(estimatorLaserIndex3, value)) return;
				estimatorLaserIndex3 = value;
				RaisePropertyChanged(nameof(EstimatorLaserIndex3));
			}
		}

		/// <summary>
		/// Runs for slots 1, 2 and 4, where slot 4 uses LaserID3 and EstimatorLaserIndex3. The
		/// job's own laser id is used unless a machine of the same model is connected. In that case
		/// the machine's laser in that slot wins, or LASERID_NULL when the slot is empty. Only an
		/// index above 0 is stored, so a missing laser (-1) or index 0 leaves the property as it
		/// was.
		/// </summary>
		internal void UpdateSelectedEstimatorIndexes(Machine connectedMachine)
		{
			Action<int> setter = (which) =>
			{
				string name1 = "LaserID" + ((which == 2) ? "2" : ((which == 1) ? "1" : "3"));
				string name2 = LaserInfo.WhichToString(which);
				LaserId laserId = (LaserId)params_.GetInt(name1);
				if (connectedMachine.IsConnected && ModelInfo.ModelId == connectedMachine.ModelId)
				{
					if (connectedMachine.Lasers.ContainsKey(name2))
						// good, use the connected machines value
						laserId = connectedMachine.Lasers[name2].ID;
					else
						// or invalidate the id, if that slot on the connected machine does not have a laser in it
						laserId = LaserId.LASERID_NULL;
				}
				var index = ModelInfo.AllPossibleLasers.FindIndex(laserInfo => laserInfo.ID == laserId);
				if (index > 0)
				{
					if (which == 1)
						EstimatorLaserIndex1 = index;
					else if (which == 2)
						EstimatorLaserIndex2 = index;
					else if (which == 4)
						EstimatorLaserIndex3 = index;
				}
			};
			setter(1);
			setter(2);
			setter(4);
		}
		#endregion

		/// <summary>
		/// Default page-change callback used by the constructors, so OnPageChanged can be invoked
		/// without a null check.
		/// </summary>
		public static readonly Action<Page> doNothing = page => { };
	}
}
