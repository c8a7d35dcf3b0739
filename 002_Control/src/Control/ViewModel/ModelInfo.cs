/*
 * Describes one machine model for binding. Each property setter compares the new value, stores it,
 * and then raises change notices for the derived properties that read that value. For the fixture
 * and super speed, it also passes on the names of Machine properties. The display name comes from
 * a fixed table. The lasers come from a static cache shared by all instances, which SetLasers
 * fills per model under a lock. AllPossibleLasers builds a new list on each read, so every read
 * reflects the cache at that moment.
 */
using System.Collections.Generic;
using Imported;

namespace Control.ViewModel
{
    /// <summary>
    /// A laser system's model: its name, the lasers it can carry (as the control service lists them per model) and
    /// what is fitted to it.
    /// </summary>
    public class ModelInfo : ViewModelBaseApp
    {
        // The product names of the model numbers, as the engraver catalog of the 3D import names them.
        private static readonly Dictionary<Model, string> names = new Dictionary<Model, string>
        {
            { Model.PV, "VLS4.60" }, { Model.PX, "VLS6.60" }, { Model.PX2, "PLS6.120" }, { Model.PX2D, "PLS6.120D" },
            { Model.PL475, "PLS4.75" }, { Model.PL675, "PLS6.75" }, { Model.PL6150, "PLS6.150" },
            { Model.PL6150D, "PLS6.150D" }, { Model.PL6MW, "PLS6MW" }, { Model.IX, "ILS9.150" }, { Model.IXD, "ILS9.150D" },
            { Model.IY, "ILS12.150" }, { Model.IYD, "ILS12.150D" }, { Model.VL230, "VLS2.30" }, { Model.VL350, "VLS3.50" },
            { Model.VL360, "VLS3.60" }, { Model.XLS8, "XLS8.150D" }, { Model.XLS10, "XLS10.150D" },
            { Model.XLS12, "XLS12.150D" }, { Model.XLS8MW, "XLS8MWH" }, { Model.XLS10MW, "XLS10MWH" },
            { Model.XLS12MW, "XLS12MWH" }, { Model.XLS8HP, "XLS8HP" }, { Model.XLS10HP, "XLS10HP" },
            { Model.XLS12HP, "XLS12HP" },
        };

        /// <summary>
        /// Shared by every ModelInfo, and every access goes through a lock on this dictionary.
        /// </summary>
        private static readonly Dictionary<Model, List<LaserInfo>> lasersOfModel = new Dictionary<Model, List<LaserInfo>>();

        private Model modelId;
        private FIXTURE_TYPES fixtureType;
        private bool superSpeedInstalled;
        private PERIPHS_SUPPORTED periphsSupported;

        public ModelInfo(Model modelId)
        {
            ModelId = modelId;
        }

        public static string GetName(Model model)
        {
            string name;
            // A model missing from the table shows its enum name, so Model.Invalid shows as
            // "Invalid".
            return names.TryGetValue(model, out name) ? name : model.ToString();
        }

        /// <summary>Keeps the lasers the control service lists for a model.</summary>
        public static void SetLasers(Model model, List<LaserInfo> lasers)
        {
            // Replaces any earlier list for the model, so the last call wins.
            lock (lasersOfModel)
                lasersOfModel[model] = lasers;
        }

        public Model ModelId
        {
            get { return modelId; }
            set
            {
                // Equal values return early, so setting the same model raises no notices.
                if (modelId == value)
                    return;
                modelId = value;
                // The derived properties are raised before ModelId itself, because each of them
                // reads the model.
                RaisePropertyChanged(nameof(ModelName));
                RaisePropertyChanged(nameof(IsValidModel));
                RaisePropertyChanged(nameof(AllPossibleLasers));
                RaisePropertyChanged(nameof(ModelId));
            }
        }

        public string ModelName => GetName(ModelId);

        public bool IsValidModel => ModelId != Model.Invalid;

        /// <summary>The lasers this model can carry, after a first entry that stands for no laser; empty until listed.</summary>
        public List<LaserInfo> AllPossibleLasers
        {
            get
            {
                List<LaserInfo> lasers;
                lock (lasersOfModel)
                    if (!lasersOfModel.TryGetValue(ModelId, out lasers))
                        return new List<LaserInfo>();
                // The first entry is an empty LaserInfo. A model listed with two lasers yields
                // three entries, while an unlisted model yields an empty list without that entry.
                var result = new List<LaserInfo> { new LaserInfo() };
                result.AddRange(lasers);
                return result;
            }
        }

        public FIXTURE_TYPES FixtureType
        {
            get { return fixtureType; }
            set
            {
                if (fixtureType == value)
                    return;
                fixtureType = value;
                RaisePropertyChanged(nameof(RotaryAttached));
                RaisePropertyChanged(nameof(CuttingTableAttached));
                // These Machine property names are passed on because their values depend on the
                // fixture.
                NotifyPropertiesChanged(nameof(Machine.CanCalibrateLens), nameof(Machine.ZHeightButtonToolTip), nameof(Machine.RotaryAvailableForUse),
                    nameof(Machine.RotaryButtonToolTip), nameof(Machine.CuttingTableAvailableForUse), nameof(Machine.TableButtonToolTip));
                RaisePropertyChanged(nameof(FixtureType));
            }
        }

        /// <summary>
        /// Computed from FixtureType, so only the setter's notices keep bindings to these two
        /// properties current.
        /// </summary>
        public bool RotaryAttached => FixtureType == FIXTURE_TYPES.FIXTURE_ROTARY;

        public bool CuttingTableAttached => FixtureType == FIXTURE_TYPES.FIXTURE_CUTTING;

        public bool SuperSpeedInstalled
        {
            get { return superSpeedInstalled; }
            set
            {
                if (superSpeedInstalled == value)
                    return;
                superSpeedInstalled = value;
                // Super speed likewise decides Machine's availability and tooltip, whose names are
                // passed on here.
                NotifyPropertiesChanged(nameof(Machine.SuperSpeedAvailableForUse), nameof(Machine.SuperspeedButtonToolTip));
                RaisePropertyChanged(nameof(SuperSpeedInstalled));
            }
        }

        public PERIPHS_SUPPORTED PeriphsSupported
        {
            get { return periphsSupported; }
            set
            {
                if (periphsSupported == value)
                    return;
                periphsSupported = value;
                RaisePropertyChanged(nameof(PeriphsSupported));
            }
        }
    }
}
