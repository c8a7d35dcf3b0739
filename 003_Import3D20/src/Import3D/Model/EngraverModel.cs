/*
 * Describes a fixed catalog of laser engraver models, keyed by model name, and answers questions
 * about whichever model is currently selected: its lasers, machine number, work-field size, print
 * queue and the dot and line densities it can engrave. BuildEngraverSpecs fills the catalog and
 * also keeps it in a static field that modelNumberFromName reads, while the constructor takes a
 * catalog, checks it and labels each model's lasers with a position. The selected name, set
 * through SelectedEngraver, MachineID or FromXDocument, is the state that most members read, and
 * with no selection most getters return zero, empty or false. The selection and the laser Enabled
 * flags are written to and read back from XML, and IDataErrorInfo reports whether a model is
 * chosen and at least one laser is enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace Import3D.Model
{
	public class EngraverModel : IEngraver, IDataErrorInfo
	{
		#region EngraverSpecs

		/// <summary>
		/// Catalog filled by BuildEngraverSpecs; each call replaces it, and until the first call it
		/// is null, so modelNumberFromName yields 0.
		/// </summary>
		static Dictionary<string, EngraverSpec> engravers;
		/// <summary>
		/// One engraver model. Each laser list is indexed by slot, [0] and [1], with null for an
		/// empty slot, so the constructor and the laser getters expect both lists to hold at least
		/// two entries.
		/// </summary>
		public class EngraverSpec
		{
			public List<ILaser> CO2Lasers { get; set; }
			public List<ILaser> FiberLasers { get; set; }
			public int MachineID { get; set; }
			public List<ImageDensity> ImageDensities { get; set; }
			public int FieldWidthInches { get; set; }
			public int FieldHeightInches { get; set; }
			public string PrintQueue { get; set; }
		};

		/// <summary>
		/// One selectable density step: Dpix is horizontal dots per inch and Lpiy vertical lines
		/// per inch, as HorizontalDotsPerInch and VerticalLinesPerInch return them.
		/// </summary>
		public class ImageDensity
		{
			public int Dpix { get; private set; }
			public int Lpiy { get; private set; }

			public ImageDensity(Int32 dpix, Int32 lpiy)
			{
				Dpix = dpix;
				Lpiy = lpiy;
			}
		};

		/// <summary>
		/// Density tables are indexed by the density number the user picks; entry 0 is never
		/// returned because ImageDensityMinimum is 1, so a table of n entries offers densities 1 to
		/// n-1. Many specs share the same list instance.
		/// </summary>
		static readonly List<ImageDensity> SingleLaserImageDensities = new List<ImageDensity>
			{
				new ImageDensity(0, 0),
				new ImageDensity(500, 83),
				new ImageDensity(500, 200),
				new ImageDensity(500, 250),
				new ImageDensity(500, 333),
				new ImageDensity(500, 500),
				new ImageDensity(1000, 1000),
				new ImageDensity(1000, 2000)
			};

		static readonly List<ImageDensity> SuperSpeedImageDensities = new List<ImageDensity>
			{
				new ImageDensity(0, 0),
				new ImageDensity(500, 83),
				new ImageDensity(500, 200),
				new ImageDensity(500, 250),
				new ImageDensity(500, 333),
				new ImageDensity(500, 400),
				new ImageDensity(500, 500),
				new ImageDensity(500, 666),
				new ImageDensity(1000, 1000)
			};
		/// <summary>
		/// Used by the specs keyed XLS; ten entries, so densities 1 to 9 are offered.
		/// </summary>
		public static readonly List<ImageDensity> XLSImageDensities = new List<ImageDensity>
			{
				new ImageDensity(0, 0),
				new ImageDensity(500, 83),
				new ImageDensity(500, 200),
				new ImageDensity(500, 250),
				new ImageDensity(500, 333),
				new ImageDensity(500, 400),
				new ImageDensity(500, 500),
				new ImageDensity(1000, 666),
				new ImageDensity(1000, 1000),
				new ImageDensity(1000, 2000)
			};

		/// <summary>
		/// Looks the name up in the catalog from the last BuildEngraverSpecs call. Any exception,
		/// such as an unknown or null name or a catalog never built, is swallowed and 0 is
		/// returned, so 0 also means not found. Example: after BuildEngraverSpecs, "VLS3.60" gives
		/// 60.
		/// </summary>
		public static uint modelNumberFromName(string modelName)
		{
			uint result = 0;
			try
			{
				result = (uint)engravers[modelName].MachineID;
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Builds a fresh catalog, stores it in the static field and returns the same dictionary,
		/// which callers can pass to the constructor.
		/// </summary>
		public static Dictionary<string, EngraverSpec> BuildEngraverSpecs()
		{
			engravers = new Dictionary<string, EngraverSpec>();

			engravers["ILS12.150"] = new EngraverSpec { CO2Lasers = 
					new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), null }, 
				FiberLasers = new List<ILaser>{ null, null }, MachineID = 40, 
				ImageDensities = SuperSpeedImageDensities, FieldWidthInches = 48, 
				FieldHeightInches = 24, PrintQueue = "ULSILS" };
			engravers["ILS12.150D"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser>
					{
						new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2)
					}, 
					FiberLasers = new List<ILaser> { null, null }, MachineID = 41,
					ImageDensities = SuperSpeedImageDensities, FieldWidthInches = 48, 
					FieldHeightInches = 24, PrintQueue = "ULSILS"
				};
			engravers["ILS9.150"] = new EngraverSpec { CO2Lasers = 
					new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), null }, 
				FiberLasers = new List<ILaser> { null, null }, MachineID = 38, 
				ImageDensities = SuperSpeedImageDensities, FieldWidthInches = 36, 
				FieldHeightInches = 24, PrintQueue = "ULSILS" };
			engravers["ILS9.150D"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> 
						{ new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2) }, 
					FiberLasers = new List<ILaser> { null, null },
					MachineID = 39, ImageDensities = SuperSpeedImageDensities, 
					FieldWidthInches = 36, FieldHeightInches = 24, PrintQueue = "ULSILS"
				};
			// Only PLS6MW, XLS10MWH, XLS8MWH and XLS12MWH fill a fiber slot; each of them fills
			// three slots in total, the most the constructor allows.
			engravers["PLS6MW"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2) },
					FiberLasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.Micrometers1_06), null },
					MachineID = 35, ImageDensities = SingleLaserImageDensities,
					FieldWidthInches = 32, FieldHeightInches = 18, PrintQueue = "ULSMVX"
			};
			engravers["PLS6.150"] = new EngraverSpec { CO2Lasers = 
					new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), null }, 
				FiberLasers = new List<ILaser> { null, null }, MachineID = 33, 
				ImageDensities = SuperSpeedImageDensities, FieldWidthInches = 32, 
				FieldHeightInches = 18, PrintQueue = "ULSMVX" };
			engravers["PLS6.150D"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2) }, FiberLasers = new List<ILaser> { null, null },
					MachineID = 34, ImageDensities = SuperSpeedImageDensities, FieldWidthInches = 32, 
					FieldHeightInches = 18, PrintQueue = "ULSMVX"
				};
			engravers["PLS6.120"] = new EngraverSpec { CO2Lasers = 
					new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), null }, 
				FiberLasers = new List<ILaser> { null, null }, MachineID = 25, 
				ImageDensities = SuperSpeedImageDensities, FieldWidthInches = 24, 
				FieldHeightInches = 18, PrintQueue = "ULSMVX" };
			engravers["PLS6.120D"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2) }, FiberLasers = new List<ILaser> { null, null },
					MachineID = 26, ImageDensities = SuperSpeedImageDensities, FieldWidthInches = 24, 
					FieldHeightInches = 18, PrintQueue = "ULSMVX"
				};
			engravers["PLS6.75"] = new EngraverSpec { CO2Lasers = 
					new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), null }, 
				FiberLasers = new List<ILaser> { null, null }, MachineID = 31, 
				ImageDensities = SingleLaserImageDensities, FieldWidthInches = 32, 
				FieldHeightInches = 18, PrintQueue = "ULSMVX" };
			engravers["PLS4.75"] = new EngraverSpec { CO2Lasers = 
					new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), null }, 
				FiberLasers = new List<ILaser> { null, null }, MachineID = 29, 
				ImageDensities = SingleLaserImageDensities, FieldWidthInches = 24, 
				FieldHeightInches = 18, PrintQueue = "ULSMVX" };
			engravers["VLS6.60"] = new EngraverSpec { CO2Lasers = 
					new List<ILaser> { new LaserModel(LaserWavelengthEnum.Micrometers10_6), null }, 
				FiberLasers = new List<ILaser> { null, null }, MachineID = 23, 
				ImageDensities = SingleLaserImageDensities, FieldWidthInches = 32, 
				FieldHeightInches = 18, PrintQueue = "ULSMVX" };
			engravers["VLS4.60"] = new EngraverSpec { CO2Lasers = 
					new List<ILaser> { new LaserModel(LaserWavelengthEnum.Micrometers10_6), null }, 
				FiberLasers = new List<ILaser> { null, null }, MachineID = 21, 
				ImageDensities = SingleLaserImageDensities, FieldWidthInches = 24, 
				FieldHeightInches = 18, PrintQueue = "ULSMVX" };
			engravers["VLS3.60"] = new EngraverSpec { CO2Lasers = 
					new List<ILaser> { new LaserModel(LaserWavelengthEnum.Micrometers10_6), null }, 
				FiberLasers = new List<ILaser> { null, null }, MachineID = 60, 
				ImageDensities = SingleLaserImageDensities, FieldWidthInches = 24, 
				FieldHeightInches = 12, PrintQueue = "ULSMVX" };
			engravers["VLS3.50"] = new EngraverSpec { CO2Lasers = 
					new List<ILaser> { new LaserModel(LaserWavelengthEnum.Micrometers10_6), null }, 
				FiberLasers = new List<ILaser> { null, null }, MachineID = 51, 
				ImageDensities = SingleLaserImageDensities, FieldWidthInches = 24, 
				FieldHeightInches = 12, PrintQueue = "ULSMVX" };
			engravers["VLS2.30"] = new EngraverSpec { CO2Lasers = 
					new List<ILaser> { new LaserModel(LaserWavelengthEnum.Micrometers10_6), null }, 
				FiberLasers = new List<ILaser> { null, null }, MachineID = 50, 
				ImageDensities = SingleLaserImageDensities, FieldWidthInches = 16, 
				FieldHeightInches = 12, PrintQueue = "ULSMVX" };
			engravers["XLS10.150D"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2) }, FiberLasers = new List<ILaser> { null, null },
					MachineID = 261, ImageDensities = XLSImageDensities, FieldWidthInches = 40, 
					FieldHeightInches = 24, PrintQueue = "ULSNEX"
				};
			engravers["XLS10MWH"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2) }, 
					FiberLasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.Micrometers1_06), null },
					MachineID = 264, ImageDensities = XLSImageDensities, FieldWidthInches = 40, 
					FieldHeightInches = 24, PrintQueue = "ULSNEX"
				};
			engravers["XLS10HP"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.Micrometers10_6), null }, FiberLasers = new List<ILaser> { null, null },
					MachineID = 267, ImageDensities = XLSImageDensities, FieldWidthInches = 40, 
					FieldHeightInches = 24, PrintQueue = "ULSNEX"
				};
			engravers["XLS8.150D"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2) }, FiberLasers = new List<ILaser> { null, null },
					MachineID = 260, ImageDensities = XLSImageDensities, FieldWidthInches = 32, 
					FieldHeightInches = 24, PrintQueue = "ULSNEX"
				};
			engravers["XLS8MWH"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2) }, 
					FiberLasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.Micrometers1_06), null },
					MachineID = 263, ImageDensities = XLSImageDensities, FieldWidthInches = 32, 
					FieldHeightInches = 24, PrintQueue = "ULSNEX"
				};
			engravers["XLS8HP"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.Micrometers10_6), null }, FiberLasers = new List<ILaser> { null, null },
					MachineID = 266, ImageDensities = XLSImageDensities, FieldWidthInches = 32, 
					FieldHeightInches = 24, PrintQueue = "ULSNEX"
				};
			engravers["XLS12.150D"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2) }, FiberLasers = new List<ILaser> { null, null },
					MachineID = 262, ImageDensities = XLSImageDensities, FieldWidthInches = 48, 
					FieldHeightInches = 24, PrintQueue = "ULSNEX"
				};
			engravers["XLS12MWH"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2), new LaserModel(LaserWavelengthEnum.MicrometersAnyCO2) }, 
					FiberLasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.Micrometers1_06), null },
					MachineID = 265, ImageDensities = XLSImageDensities, FieldWidthInches = 48, 
					FieldHeightInches = 24, PrintQueue = "ULSNEX"
				};
			engravers["XLS12HP"] = new EngraverSpec
				{
					CO2Lasers = new List<ILaser> { new LaserModel(LaserWavelengthEnum.Micrometers10_6), null }, FiberLasers = new List<ILaser> { null, null },
					MachineID = 268, ImageDensities = XLSImageDensities, FieldWidthInches = 48, 
					FieldHeightInches = 24, PrintQueue = "ULSNEX"
				};
			return engravers;
		}

		#endregion

		/// <summary>
		/// Catalog this instance works on; SelectedEngraver and MachineID only ever set the
		/// selection to one of its keys.
		/// </summary>
		readonly Dictionary<string, EngraverSpec> _engravers;

		/// <summary>
		/// A null catalog, or a spec with a null or too short laser list, throws here before any
		/// position is written.
		/// </summary>
		public EngraverModel(Dictionary<string, EngraverSpec> engravers)
		{
			_engravers = engravers;
			// Counts non-null lasers across both lists, so a model with two CO2 lasers and one
			// fiber laser passes and a fourth laser fails.
			if (_engravers.Values.Any(e => e.CO2Lasers.Count(l => l != null) + e.FiberLasers.Count(l => l != null) > 3))
				throw new ArgumentOutOfRangeException("The system architecture does not support more than three lasers per engraver.");
			if (_engravers.Values.Any(e => e.ImageDensities == null))
				throw new ArgumentOutOfRangeException("At least one engraver does not have valid image densities assigned.");
			// Assigns positions: CO2Lasers[0] becomes the top laser, or CO2Lasers[1] if slot 0 is
			// empty, and the other filled CO2 slot the bottom; the first non-null fiber laser
			// becomes the third. Example: PLS6MW gets Top, Bottom and Third.
			foreach (var spec in _engravers.Values)
			{
				ILaser topLaser = null;
				ILaser bottomLaser = null;
				ILaser thirdLaser = null;
				if (spec.CO2Lasers[0] != null)
					topLaser = spec.CO2Lasers[0];
				if (spec.CO2Lasers[1] != null)
				{
					if (topLaser == null)
						topLaser = spec.CO2Lasers[1];
					else
						bottomLaser = spec.CO2Lasers[1];
				}
				if (spec.FiberLasers[0] != null && thirdLaser == null)
					thirdLaser = spec.FiberLasers[0];
				if (spec.FiberLasers[1] != null && thirdLaser == null)
					thirdLaser = spec.FiberLasers[1];
				// Top and Bottom are written only when both CO2 slots are filled, so a model with
				// a single CO2 laser keeps whatever Position that laser already had.
				if (topLaser != null && bottomLaser != null)
				{
					topLaser.Position = "Top";
					bottomLaser.Position = "Bottom";
				}
				if (thirdLaser != null)
					thirdLaser.Position = "Third";
			}
		}

		#region Public Interface

		/// <summary>
		/// Returns a new list each call, in the dictionary's key order, so callers may change it
		/// without touching the catalog.
		/// </summary>
		public List<string> EngraverNames { get { return new List<string>(_engravers.Keys); } }

		public string SelectedEngraver
		{
			get { return _selectedEngraver; }
			set
			{
				// Unknown names throw instead of clearing the selection, and ContainsKey throws on
				// null, so the selection cannot be cleared through this setter.
				if (_engravers.ContainsKey(value))
				{
					_selectedEngraver = value;
					return;
				}
				throw new ArgumentOutOfRangeException("SelectedEngraver");
			}
		}

		/// <summary>
		/// With no selection a new empty list is returned; otherwise the spec's own list, so
		/// Enabled changes made through its lasers persist in the catalog and are what ToXElement
		/// saves.
		/// </summary>
		public List<ILaser> CO2Lasers
		{
			get
			{
				if (_selectedEngraver == null)
					return new List<ILaser>();
				return _engravers[_selectedEngraver].CO2Lasers;
			}
		}

		public List<ILaser> FiberLasers
		{
			get
			{
				if (_selectedEngraver == null)
					return new List<ILaser>();
				return _engravers[_selectedEngraver].FiberLasers;
			}
		}

		/// <summary>
		/// True when a model is selected and at least one CO2 slot is filled; LaserTypeCodes uses
		/// it to decide whether to emit CO2 codes at all.
		/// </summary>
		public bool HasCO2Laser
		{
			get { return _selectedEngraver != null && _engravers[_selectedEngraver].CO2Lasers.Any(l => l != null); }
		}

		public bool HasFiberLaser
		{
			get { return _selectedEngraver != null && _engravers[_selectedEngraver].FiberLasers.Any(l => l != null); }
		}

		/// <summary>
		/// Names come in slot order CO2 [0], CO2 [1], fiber [0], fiber [1], with empty slots
		/// skipped, so a name's position in the list does not tell its slot.
		/// </summary>
		public List<string> LaserNames
		{
			get
			{
				var result = new List<string>();
				if (_selectedEngraver != null)
				{
					if (_engravers[_selectedEngraver].CO2Lasers[0] != null)
						result.Add(_engravers[_selectedEngraver].CO2Lasers[0].Name);
					if (_engravers[_selectedEngraver].CO2Lasers[1] != null)
						result.Add(_engravers[_selectedEngraver].CO2Lasers[1].Name);
					if (_engravers[_selectedEngraver].FiberLasers[0] != null)
						result.Add(_engravers[_selectedEngraver].FiberLasers[0].Name);
					if (_engravers[_selectedEngraver].FiberLasers[1] != null)
						result.Add(_engravers[_selectedEngraver].FiberLasers[1].Name);
				}
				return result;
			}
		}

		/// <summary>
		/// Slot 0 of either list counts as the top laser here, whether it is CO2 or fiber;
		/// BottomLaserEnabled does the same for slot 1.
		/// </summary>
		public bool TopLaserEnabled
		{
			get
			{
				return _selectedEngraver != null &&
					   ((_engravers[_selectedEngraver].CO2Lasers[0] != null && _engravers[_selectedEngraver].CO2Lasers[0].Enabled) || 
					    (_engravers[_selectedEngraver].FiberLasers[0] != null && _engravers[_selectedEngraver].FiberLasers[0].Enabled));
			}
		}

		public bool BottomLaserEnabled
		{
			get
			{
				return _selectedEngraver != null &&
					   ((_engravers[_selectedEngraver].CO2Lasers[1] != null && _engravers[_selectedEngraver].CO2Lasers[1].Enabled) || 
					    (_engravers[_selectedEngraver].FiberLasers[1] != null && _engravers[_selectedEngraver].FiberLasers[1].Enabled));
			}
		}

		/// <summary>
		/// Emits one code per slot, including empty ones, for each laser kind the model has: 0 for
		/// an empty or disabled slot, 26 for an enabled CO2 laser whose wavelength is
		/// Micrometers9_3, 25 for any other enabled CO2 laser and 1 for an enabled fiber laser. A
		/// kind with no laser adds nothing, so a model with one enabled CO2 laser of another
		/// wavelength and no fiber gives [25, 0].
		/// </summary>
		public List<int> LaserTypeCodes
		{
			get
			{
				var result = new List<int>();
				if (HasCO2Laser)
				{
					foreach (var laser in _engravers[_selectedEngraver].CO2Lasers)
					{
						if (laser == null || !laser.Enabled)
							result.Add(0);
						else
						{
							if (laser.LaserWavelength == LaserWavelengthEnum.Micrometers9_3)
								result.Add(26);
							else
								result.Add(25);
						}
					}
				}
				if (HasFiberLaser)
				{
					foreach (var laser in _engravers[_selectedEngraver].FiberLasers)
					{
						if (laser == null || !laser.Enabled)
							result.Add(0);
						else
							result.Add(1);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Getter gives 0 with no selection. The setter selects the first catalog entry whose
		/// MachineID matches and turns the InvalidOperationException that First throws on no match
		/// into ArgumentOutOfRangeException, leaving the selection unchanged.
		/// </summary>
		public int MachineID 
		{ 
			get 
			{ 
				if (_selectedEngraver == null)
					return 0;
				return _engravers[_selectedEngraver].MachineID;
			}
			set 
			{ 
				try { _selectedEngraver = _engravers.First(e => e.Value.MachineID == value).Key; } 
				catch (InvalidOperationException) { throw new ArgumentOutOfRangeException("MachineID"); } 
			} 
		}

		/// <summary>
		/// Density numbers run from 1 to the table's last index; e.g. SuperSpeedImageDensities has
		/// nine entries, so the range is 1 to 8. With no selection both bounds are 0.
		/// </summary>
		public int ImageDensityMinimum { get { if (_selectedEngraver == null) return 0; return 1; } }
		public int ImageDensityMaximum { get { if (_selectedEngraver == null) return 0; return _engravers[_selectedEngraver].ImageDensities.Count - 1; } }
		/// <summary>
		/// No selection gives 0 before the range is checked; otherwise out-of-range numbers throw.
		/// Example: density 3 on SuperSpeedImageDensities picks (500, 250), so this returns 500 and
		/// VerticalLinesPerInch returns 250.
		/// </summary>
		public int HorizontalDotsPerInch(int imageDensity) 
		{
			if (_selectedEngraver == null)
				return 0;
			if (imageDensity < ImageDensityMinimum || imageDensity > ImageDensityMaximum)
				throw new ArgumentOutOfRangeException("imageDensity");
			return _engravers[_selectedEngraver].ImageDensities[imageDensity].Dpix; 
		}

		public int VerticalLinesPerInch(int imageDensity) 
		{
			if (_selectedEngraver == null)
				return 0;
			if (imageDensity < ImageDensityMinimum || imageDensity > ImageDensityMaximum)
				throw new ArgumentOutOfRangeException("imageDensity");
			return _engravers[_selectedEngraver].ImageDensities[imageDensity].Lpiy; 
		}

		/// <summary>
		/// Largest Dpix over SingleLaserImageDensities and SuperSpeedImageDensities, independent of
		/// the selection; with these tables it is 1000, and MaximumVerticalLinesPerInch likewise
		/// gives 2000.
		/// </summary>
		public int MaximumHorizontalDotsPerInch
		{
			get
			{
				return Math.Max(
						SingleLaserImageDensities.Select(id => id.Dpix).Max(),
						SuperSpeedImageDensities.Select(id => id.Dpix).Max());
			}
		}

		public int MaximumVerticalLinesPerInch
		{
			get
			{
				return Math.Max(
						SingleLaserImageDensities.Select(id => id.Lpiy).Max(),
						SuperSpeedImageDensities.Select(id => id.Lpiy).Max());
			}
		}

		public int FieldWidthInches
		{
			get
			{
				if (_selectedEngraver == null)
					return 0;
				return _engravers[_selectedEngraver].FieldWidthInches;
			}
		}

		public int FieldHeightInches
		{
			get
			{
				if (_selectedEngraver == null)
					return 0;
				return _engravers[_selectedEngraver].FieldHeightInches;
			}
		}

		/// <summary>
		/// Maps the density's Dpix to a step count equal to 1000 divided by Dpix: 500 gives 2 and
		/// 1000 gives 1. Any other Dpix, including the 0 of entry 0, gives 0.
		/// </summary>
		public int StepDPI(int imageDensity)
		{
			if (_selectedEngraver == null)
				return 0;
			if (imageDensity < ImageDensityMinimum || imageDensity > ImageDensityMaximum)
				throw new ArgumentOutOfRangeException("imageDensity");
			switch (_engravers[_selectedEngraver].ImageDensities[imageDensity].Dpix)
			{
				case 500:
					return 2;
				case 1000:
					return 1;
			}
			return 0;
		}

		/// <summary>
		/// Maps Lpiy to a step that equals 2000 divided by Lpiy, rounded down: 400 gives 5, 666
		/// gives 3 and 83 gives 24. Values not listed give 0.
		/// </summary>
		public int StepLPI(int imageDensity)
		{
			if (_selectedEngraver == null)
				return 0;
			if (imageDensity < ImageDensityMinimum || imageDensity > ImageDensityMaximum)
				throw new ArgumentOutOfRangeException("imageDensity");
			switch (_engravers[_selectedEngraver].ImageDensities[imageDensity].Lpiy)
			{
				case 2000:
					return 1;
				case 1000:
					return 2;
				case 666:
					return 3;
				case 500:
					return 4;
				case 400:
					return 5;
				case 333:
					return 6;
				case 250:
					return 8;
				case 200:
					return 10;
				case 83:
					return 24;
			}
			return 0;
		}

		/// <summary>
		/// Print queue name of the selected spec, or an empty string when none is selected.
		/// </summary>
		public string PELVEBEXPrintQueue
		{
			get
			{
				return _selectedEngraver == null ? "" : _engravers[_selectedEngraver].PrintQueue;
			}
		}

    #endregion

		#region Persist To/From XDocument

		/// <summary>
		/// Writes the selection and, for each non-null laser in slot order, its Name and Enabled
		/// flag. With no selection the SelectedEngraver element is empty and no laser lists are
		/// written, which FromXDocument reads back as no selection.
		/// </summary>
		public XElement ToXElement()
		{
			var result = new XElement("Engraver", new XElement("SelectedEngraver", _selectedEngraver));
			if (_selectedEngraver != null)
			{
				var co2Lasers = new XElement("CO2Lasers");
				foreach (var laser in _engravers[_selectedEngraver].CO2Lasers.Where(l => l != null))
				{
					var l = new XElement("Laser");
					l.Add(new XElement("Name", laser.Name));
					l.Add(new XElement("Enabled", laser.Enabled));
					co2Lasers.Add(l);
				}
				result.Add(co2Lasers);
				var fiberLasers = new XElement("FiberLasers");
				foreach (var laser in _engravers[_selectedEngraver].FiberLasers.Where(l => l != null))
				{
					var l = new XElement("Laser");
					l.Add(new XElement("Name", laser.Name));
					l.Add(new XElement("Enabled", laser.Enabled));
					fiberLasers.Add(l);
				}
				result.Add(fiberLasers);
			}
			return result;
		}

		/// <summary>
		/// Reads the first Engraver element anywhere in the document and throws if there is none.
		/// The name is taken without checking it against the catalog, so an unknown name throws
		/// when the laser flags are applied.
		/// </summary>
		public void FromXDocument(XDocument doc)
		{
			var engraverElement = doc.Descendants("Engraver").First();
			_selectedEngraver = (string)engraverElement.Element("SelectedEngraver");
			// An empty SelectedEngraver element casts to an empty string, which is turned back
			// into null so the no-selection state survives a save and load.
			if (_selectedEngraver == string.Empty)
				_selectedEngraver = null;
			if (_selectedEngraver != null)
			{
				// Enabled flags are applied by position: the nth saved Laser sets slot n of the
				// list, and the saved Name is not compared.
				int i = 0;
				foreach (var l in engraverElement.Element("CO2Lasers").Elements("Laser"))
				{
					var enabled = (bool)l.Element("Enabled");
					_engravers[_selectedEngraver].CO2Lasers[i].Enabled = enabled;
					++i;
				}
				i = 0;
				foreach (var l in engraverElement.Element("FiberLasers").Elements("Laser"))
				{
					var enabled = (bool)l.Element("Enabled");
					_engravers[_selectedEngraver].FiberLasers[i].Enabled = enabled;
					++i;
				}
			}
		}

		#endregion

		#region IDataErrorInfo Members

    /// <summary>
    /// Name of the selected catalog entry, or null for none; read by most members above.
    /// </summary>
    string _selectedEngraver;

		/// <summary>
		/// Validation message per property for data binding; an empty string means valid.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				switch (columnName)
				{
					case "SelectedEngraver":
            if (SelectedEngraver == null)
              return "An engraver must be selected";
						break;
					// Checks the first MaximumCO2Lasers and MaximumFiberLasers slots; an empty
					// slot counts as disabled.
					case "Lasers":
						bool isLaserEnabled = false;
						for (int i = 0; i < MaximumCO2Lasers; i++)
						{
							if (CO2Lasers[i] != null && CO2Lasers[i].Enabled)
								isLaserEnabled = true;
						}
						for (int i = 0; i < MaximumFiberLasers; i++)
						{
							if (FiberLasers[i] != null && FiberLasers[i].Enabled)
								isLaserEnabled = true;
						}
						if (!isLaserEnabled)
							return "At least one laser must be enabled";
						break;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns the first non-empty message in _validatedProperties order. FirstOrDefault stops
		/// at that message, so with no selection this property never runs the Lasers check.
		/// </summary>
		public string Error
		{
			get
			{
				return
					_validatedProperties.Select(p => this[p]).FirstOrDefault(error => error != String.Empty) ??
					String.Empty;
			}
		}

		/// <summary>
		/// Slot counts per laser kind, used by the Lasers check; every list in the built catalog
		/// has exactly this many entries.
		/// </summary>
		public const int MaximumCO2Lasers = 2;
		public const int MaximumFiberLasers = 2;
    /// <summary>
    /// Property names that Error checks, in this order.
    /// </summary>
    private readonly string[] _validatedProperties = new[] { "SelectedEngraver", "Lasers" };

		#endregion
  }
}
