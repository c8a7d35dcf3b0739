/*
 * Models one laser machine on the client side, using KVS key/value snapshots that the server
 * sends. SetInfo, SetFullInfoAsync and SetPositions first merge each snapshot into the private kvs
 * store. They then derive typed state, alarm and interlock lists, peripheral status rows and
 * per-laser entries from that store. The small SetScoreInfo-style methods copy single values
 * straight from their argument instead. Each property setter ignores an equal value and raises
 * change notifications for itself and for the computed properties that read it, such as CanStart,
 * tooltips and StatusString, so bound views refresh without polling. Unit-aware getters convert
 * the stored inch values through Server.SystemSettings each time they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

using Imported;

using Newtonsoft.Json;
using CommonCS;
using System.Diagnostics;

namespace Control.ViewModel
{
    /// <summary>
    /// Builds on ModelInfo. Its ModelId and IsValidModel feed IsConnected, and through it every
    /// access-gated flag, tooltip and status text below.
    /// </summary>
    public class Machine : ModelInfo
    {
        #region Public props
        /// <summary>
        /// Raw key/value mirror for the diagnostics view. SetFullInfoAsync merges into it only
        /// while the diagnostics dialog is up, so it can lag behind kvs at other times.
        /// </summary>
        private ObservableDictionary<string, string> dataExchange;
        public ObservableDictionary<string, string> DataExchange
        {
            get { return dataExchange; }
            private set
            {
                // Reference comparison: reassigning the same dictionary instance raises no
                // notification, and changes inside the dictionary are reported by the dictionary
                // itself.
                if (dataExchange == value)
                    return;
                dataExchange = value;
                RaisePropertyChanged("DataExchange");
            }
        }

        /// <summary>
        /// Rows keyed by translated labels for firmware version, FPGA version and serial number.
        /// Values are overwritten in place on each full update, so the keys persist once added.
        /// </summary>
        private ObservableDictionary<string, string> firmwareFPGASerial;
        public ObservableDictionary<string, string> FirmwareFPGASerial
        {
            get { return firmwareFPGASerial; }
            private set
            {
                if (firmwareFPGASerial == value)
                    return;
                firmwareFPGASerial = value;
                RaisePropertyChanged("FirmwareFPGASerial");
            }
        }

        /// <summary>
        /// Alarm labels as keys with empty values. The dictionary is cleared and rebuilt on every
        /// SetFullInfoAsync call, so only alarms flagged in the latest snapshot's merged state
        /// remain.
        /// </summary>
        private ObservableDictionary<string, string> alarms;
        public ObservableDictionary<string, string> Alarms
        {
            get { return alarms; }
            private set
            {
                if (alarms == value)
                    return;
                alarms = value;
                RaisePropertyChanged("Alarms");
            }
        }

        /// <summary>
        /// Interlock labels with empty values, rebuilt on each full update. It holds at most one
        /// door message plus an optional Desktop Mode entry, because the door checks form an
        /// else-if chain.
        /// </summary>
        private ObservableDictionary<string, string> interlocks;
        public ObservableDictionary<string, string> Interlocks
        {
            get { return interlocks; }
            private set
            {
                if (interlocks == value)
                    return;
                interlocks = value;
                RaisePropertyChanged("Interlocks");
            }
        }

        /// <summary>
        /// Peripheral rows keyed by translated name. AddOrRemovePeripheral mutates existing
        /// PeripheralDevice objects instead of replacing them, so bindings to a row object keep
        /// working across updates.
        /// </summary>
        private ObservableDictionary<string, PeripheralDevice> peripherals;
        public ObservableDictionary<string, PeripheralDevice> Peripherals
        {
            get { return peripherals; }
            private set
            {
                if (peripherals == value)
                    return;
                peripherals = value;
                RaisePropertyChanged("Peripherals");
            }
        }

        /// <summary>
        /// One LaserInfo per LaserInfo.WhichToString display key. An entry is replaced only when
        /// the rebuilt value is new or compares unequal to the stored one.
        /// </summary>
        private ObservableDictionary<string, LaserInfo> lasers;
        public ObservableDictionary<string, LaserInfo> Lasers
        {
            get { return lasers; }
            private set
            {
                if (lasers == value)
                    return;
                lasers = value;
                RaisePropertyChanged("Lasers");
            }
        }

        private string serialNumber;
        public string SerialNumber
        {
            get { return serialNumber; }
            private set
            {
                // Ordinal comparison, so a change in letter case alone still counts as a change
                // and notifies.
                if (string.Equals(serialNumber, value, StringComparison.Ordinal))
                    return;
                serialNumber = value;
                RaisePropertyChanged("SerialNumber");
            }
        }

        /// <summary>
        /// Editor state for the serial number. SetFullInfoAsync updates it from the reported
        /// number, and SetInfo resets it when the model type comes back invalid.
        /// </summary>
        private SerialNumberVM editedSerialNumber;
        public SerialNumberVM EditedSerialNumber
        {
            get { return editedSerialNumber; }
            private set
            {
                if (editedSerialNumber == value)
                    return;
                editedSerialNumber = value;
                RaisePropertyChanged("EditedSerialNumber");
            }
        }


        /// <summary>
        /// Editor state for the model. SetInfo calls Update with the current ModelId on every info
        /// snapshot.
        /// </summary>
        private ModelWriterVM editedModel;
        public ModelWriterVM EditedModel
        {
            get { return editedModel; }
            private set
            {
                if (editedModel == value)
                    return;
                editedModel = value;
                RaisePropertyChanged("EditedModel");
            }
        }

        #endregion Public Props

        #region private props
        /// <summary>
        /// The setter raises every state-dependent property before MachineState itself. Any new
        /// property that reads MachineState needs a matching RaisePropertyChanged here, or bindings
        /// on it will show stale values.
        /// </summary>
        private MACHINE_STATES machineState;
        /// <summary>
        /// use MachineState = to set
        /// </summary>
        public MACHINE_STATES MachineState
        {
            get { return machineState; }
            private set
            {
                if (Object.Equals(machineState, value))
                    return;
                machineState = value;
                RaisePropertyChanged("IsIdle");
                RaisePropertyChanged("IsConnectedAndIdle");
                RaisePropertyChanged("CanCalibrateLens");
                RaisePropertyChanged("RotaryAvailableForUse");
                RaisePropertyChanged("RotaryButtonToolTip");
                RaisePropertyChanged("CuttingTableAvailableForUse");
                RaisePropertyChanged("SuperSpeedAvailableForUse");
                RaisePropertyChanged("ZHeightButtonToolTip");
                RaisePropertyChanged("AutoFocusButtonToolTip");
                RaisePropertyChanged("AlignmentModeButtonToolTip");
                RaisePropertyChanged("CameraCalButtonToolTip");
                RaisePropertyChanged("CanStart");
                RaisePropertyChanged("CanHomeXY");
                RaisePropertyChanged("CanHomeZ");
                RaisePropertyChanged("CanMoveXY");
                RaisePropertyChanged("CanMoveZ");
                RaisePropertyChanged("StatusAlarmVisibility");
                RaisePropertyChanged("StatusString");
                RaisePropertyChanged("MachineState");
            }
        }

        /// <summary>
        /// Set only by the constructor and SetInfo. Its value gates start, pause, resume and
        /// motion, and decides whether the progress bar and running time refer to the live job.
        /// </summary>
        private ENGRAVING_STATE engravingState;
        /// <summary>
        /// use EngravingState = to set
        /// </summary>
        private ENGRAVING_STATE EngravingState
        {
            get { return engravingState; }
            set
            {
                if (Object.Equals(engravingState, value))
                    return;
                engravingState = value;
                RaisePropertyChanged("CanStart");
                RaisePropertyChanged("CanHomeXY");
                RaisePropertyChanged("CanHomeZ");
                RaisePropertyChanged("CanPause");
                RaisePropertyChanged("CanResume");
                RaisePropertyChanged("CanMoveXY");
                RaisePropertyChanged("CanMoveZ");
                RaisePropertyChanged("IsEngravingOrPaused");
                RaisePropertyChanged("RunningTimeString");
                RaisePropertyChanged("ShouldShowProgressBar");
                RaisePropertyChanged("StatusString");
                RaisePropertyChanged("EngravingState");
            }
        }

        /// <summary>
        /// VM_NOTCONNECTED makes IsConnected false. That in turn turns off every FullControl-gated
        /// flag and switches all button tooltips to the not-connected text, which is why so many
        /// names are raised here.
        /// </summary>
        private VM_TYPE vmType;
        /// <summary>
        /// use VMType = to set
        /// </summary>
        private VM_TYPE VMType
        {
            get { return vmType; }
            set
            {
                if (Object.Equals(vmType, value))
                    return;
                vmType = value;
                RaisePropertyChanged("IsConnected");
                RaisePropertyChanged("ZHeightButtonToolTip");
                RaisePropertyChanged("AutoFocusButtonToolTip");
                RaisePropertyChanged("AlignmentModeButtonToolTip");
                RaisePropertyChanged("CameraCalButtonToolTip");
                RaisePropertyChanged("TableButtonToolTip");
                RaisePropertyChanged("SuperspeedButtonToolTip");
                RaisePropertyChanged("RotaryButtonToolTip");
                RaisePropertyChanged("IsConnectedAndOperable");
                RaisePropertyChanged("IsConnectedAndIdle");
                RaisePropertyChanged("CanCalibrateLens");
                RaisePropertyChanged("RotaryAvailableForUse");
                RaisePropertyChanged("CuttingTableAvailableForUse");
                RaisePropertyChanged("SuperSpeedAvailableForUse");
                RaisePropertyChanged("CanStart");
                RaisePropertyChanged("CanHomeXY");
                RaisePropertyChanged("CanHomeZ");
                RaisePropertyChanged("CanPause");
                RaisePropertyChanged("CanResume");
                RaisePropertyChanged("CanMoveXY");
                RaisePropertyChanged("CanMoveZ");
                RaisePropertyChanged("StatusAlarmVisibility");
                RaisePropertyChanged("StatusString");
                RaisePropertyChanged("VMType");
            }
        }

        /// <summary>
        /// Stored in inches. SetInfo fills it by dividing the incoming FieldWidth by 1000, so 12000
        /// becomes 12.0. FieldWidth is raised too so the unit-converted view refreshes with it.
        /// </summary>
        private double fieldWidthInches;
        /// <summary>
        /// Always inches, use FieldWidthInches = to set the value
        /// </summary>
        public double FieldWidthInches
        {
            get { return fieldWidthInches; }
            private set
            {
                if (object.Equals(fieldWidthInches, value))
                    return;
                fieldWidthInches = value;
                RaisePropertyChanged("FieldWidth");
                RaisePropertyChanged("FieldWidthInches");
            }
        }

        /// <summary>
        /// Also filled by SetInfo as FieldHeight / 1000, e.g. 18000 gives 18.0. The raised
        /// FieldHeight name keeps the converted value in step.
        /// </summary>
        private double fieldHeightInches;
        /// <summary>
        /// Always inches, use FieldHeightInches = to set the value
        /// </summary>
        public double FieldHeightInches
        {
            get { return fieldHeightInches; }
            private set
            {
                if (object.Equals(fieldHeightInches, value))
                    return;
                fieldHeightInches = value;
                RaisePropertyChanged("FieldHeight");
                RaisePropertyChanged("FieldHeightInches");
            }
        }

        /// <summary>
        /// Written only by SetScoreInfo from the Score key of its argument.
        /// </summary>
        private double registrationScore;
        public double RegistrationScore
        {
            get { return registrationScore; }
            private set
            {
                if (object.Equals(registrationScore, value))
                    return;
                registrationScore = value;
                RaisePropertyChanged("RegistrationScore");
            }
        }

        /// <summary>
        /// Written together with PartialFidScore and the two template offsets by
        /// SetTemplateMatchInfo, each read as an int from its own key.
        /// </summary>
        private int fastMatchScore;
        public int FastMatchScore
        {
            get { return fastMatchScore; }
            private set
            {
                if (object.Equals(fastMatchScore, value))
                    return;
                fastMatchScore = value;
                RaisePropertyChanged("FastMatchScore");
            }
        }

        private int partialFidScore;
        public int PartialFidScore
        {
            get { return partialFidScore; }
            private set
            {
                if (object.Equals(partialFidScore, value))
                    return;
                partialFidScore = value;
                RaisePropertyChanged("PartialFidScore");
            }
        }

        private int templateMatchXOffset;
        public int TemplateMatchXOffset
        {
            get { return templateMatchXOffset; }
            private set
            {
                if (object.Equals(templateMatchXOffset, value))
                    return;
                templateMatchXOffset = value;
                RaisePropertyChanged("TemplateMatchXOffset");
            }
        }

        private int templateMatchYOffset;
        public int TemplateMatchYOffset
        {
            get { return templateMatchYOffset; }
            private set
            {
                if (object.Equals(templateMatchYOffset, value))
                    return;
                templateMatchYOffset = value;
                RaisePropertyChanged("TemplateMatchYOffset");
            }
        }

        /// <summary>
        /// Written only by SetCalibrationInfo from the Calibration key.
        /// </summary>
        private bool calibration;
        public bool Calibration
        {
            get { return calibration; }
            private set
            {
                if (object.Equals(calibration, value))
                    return;
                calibration = value;
                RaisePropertyChanged("Calibration");
            }
        }

        /// <summary>
        /// Written only by SetTestRegInfo from the TestRegComplete key.
        /// </summary>
        private bool testRegComplete;
        public bool TestRegComplete
        {
            get { return testRegComplete; }
            private set
            {
                if (object.Equals(testRegComplete, value))
                    return;
                testRegComplete = value;
                RaisePropertyChanged("TestRegComplete");
            }
        }

        /// <summary>
        /// Written by SetPixelMilsXInfo from the PixelMilsX key. The Y counterpart below has its
        /// own setter method and key.
        /// </summary>
        private double pixelMilsx;
        public double PixelMilsx
        {
            get { return pixelMilsx; }
            private set
            {
                if (object.Equals(pixelMilsx, value))
                    return;
                pixelMilsx = value;
                RaisePropertyChanged("PixelMilsx");
            }
        }

        private double pixelMilsy;
        public double PixelMilsy
        {
            get { return pixelMilsy; }
            private set
            {
                if (object.Equals(pixelMilsy, value))
                    return;
                pixelMilsy = value;
                RaisePropertyChanged("PixelMilsy");
            }
        }

        /// <summary>
        /// Scales MaxPos.nZ by 1/1000, so an nZ of 2500 gives 2.5. The MaxPos setter raises this
        /// name and MaxZPos, since neither has its own backing field.
        /// </summary>
        private double MaxZPosInches
        {
            get { return MaxPos.nZ * 1E-3; }      // Max z value in inches
        }

        private double MinZPosInches
        {
            // A fixed -0.5 inches that does not depend on lens or model. MinZPos converts it to
            // current units on every read.
            get { return -0.5; }   // Computed z 500 mils above file surface
        }

        /// <summary>
        /// Reads the Board_Aeolus flag from the merged kvs on each access. Nothing raises a
        /// notification for it, so bindings see a new value only when they re-read it.
        /// </summary>
        public bool HasAeolus
        {
            get { return CheckBoard("Aeolus"); }
        }

        #region "Metrix" conversions
        /// <summary>
        /// Recomputed from the inch value on every read, so a change of units only needs these
        /// properties refreshed, not the data reloaded.
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public double FieldWidth
        {
            get { return Server.SystemSettings.InchesToCurrentUnits(FieldWidthInches); }
        }

        [ShouldRefreshOnUnitsChange]
        public double FieldHeight
        {
            get { return Server.SystemSettings.InchesToCurrentUnits(FieldHeightInches); }
        }

        [ShouldRefreshOnUnitsChange]
        public double MaxZPos
        {
            get { return Server.SystemSettings.InchesToCurrentUnits(MaxZPosInches); }
        }

        [ShouldRefreshOnUnitsChange]
        public double MinZPos
        {
            get { return Server.SystemSettings.InchesToCurrentUnits(MinZPosInches); }
        }

        private Position machinePos;
        [ShouldRefreshOnUnitsChange]
        public Position MachinePos
        {
            // Set by SetPositions from the parsed MachinePos key. SetPositions then passes it on
            // to the preview caret.
            get { return machinePos; }
            private set
            {
                if (machinePos == value)
                    return;
                machinePos = value;
                RaisePropertyChanged("MachinePos");
            }
        }

        private Position maxPos;
        /// <summary>
        /// Max position of galvos and Z in nMETRIX around the current lens
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public Position MaxPos
        {
            get { return maxPos; }
            private set
            {
                if (maxPos == value)
                    return;
                // MaxZPosInches and MaxZPos both derive from MaxPos.nZ, so they are raised here to
                // keep the Z limits current.
                maxPos = value;
                RaisePropertyChanged("MaxZPosInches");
                RaisePropertyChanged("MaxZPos");
                RaisePropertyChanged("MaxPos");
            }
        }
        #endregion "Metrix" conversions

        /// <summary>
        /// Refreshed only inside the carriage status callback in SetFullInfoAsync. That callback
        /// runs only when the carriage board is reported present; otherwise the last lens type
        /// stays in place.
        /// </summary>
        private LENSTYPE lensType;
        /// <summary>
        /// use LensType = to set
        /// </summary>
        private LENSTYPE LensType
        {
            get { return lensType; }
            set
            {
                if (object.Equals(lensType, value))
                    return;
                // The raised names cover every property that reads LensType, including the
                // lens-gated calibration flag and the Z height tooltip.
                lensType = value;
                RaisePropertyChanged("IsLens20");
                RaisePropertyChanged("LensText");
                RaisePropertyChanged("CanCalibrateLens");
                RaisePropertyChanged("ZHeightButtonToolTip");
                RaisePropertyChanged("IsLens30");
                RaisePropertyChanged("IsLensHP");
                RaisePropertyChanged("LensType");
            }
        }

        /// <summary>
        /// 2.0" lens, is the 2MWH lens like attached?
        /// </summary>
        public bool IsLens20
        {
            // Groups three lens values as the 2-inch family. LensText, the Z height tooltip and
            // CanCalibrateLens all rely on these three groupings, so a new lens value counts as
            // attached only if it is added to one of them.
            get { return LensType == LENSTYPE.Lens20 || LensType == LENSTYPE.Lens2MW || LensType == LENSTYPE.Lens2MWH; }
        }

        /// <summary>
        /// 3.0" lens, is the 3MWH lens like attached?
        /// </summary>
        public bool IsLens30
        {
            // Groups Lens30 and Lens3MWH as the 3-inch family used by LensText and the Z height
            // tooltip.
            get { return LensType == LENSTYPE.Lens30 || LensType == LENSTYPE.Lens3MWH; }
        }

        /// <summary>
        /// Is the high precision lens attached?
        /// </summary>
        public bool IsLensHP
        {
            get { return LensType == LENSTYPE.LensHP; }
        }

        /// <summary>
        /// Which lens is attached?
        /// </summary>
        public string LensText
        {
            get
            {
                // Checked in the same order as the Is* groupings. Values outside all three groups,
                // such as Lens15 or Lens40 from the carriage switch, fall through to Not
                // Installed.
                if (IsLens20)
                {
                    return transtext["2.0\""];
                }
                else if (IsLens30)
                {
                    return transtext["3.0\""];
                }
                else if (IsLensHP)
                {
                    return transtext["HPDFO"];
                }
                return transtext["Not Installed"];
            }
        }

        /// <summary>
        /// Can the current lens be calibrated?
        /// </summary>
        public bool CanCalibrateLens
        {
            // Needs a lens in one of the three groups, no rotary or cutting table, and a
            // connected, FullControl, idle machine. For example, a 3-inch lens with the rotary
            // attached gives false.
            get { return (IsLens20 || IsLens30 || IsLensHP) && !RotaryAttached && !CuttingTableAttached && IsConnectedAndIdle; }
        }

        /// <summary>
        /// Whether the rotary can be used to engrave (rotary attached and VM connected)
        /// </summary>
        public bool RotaryAvailableForUse
        {
            // IsConnectedAndIdle also needs FullControl access, so a user with less access sees
            // false even with the rotary attached.
            get { return RotaryAttached && IsConnectedAndIdle; }
        }

        /// <summary>
        /// Whether the cutting table can be used to engrave (cut table attached and VM connected)
        /// </summary>
        public bool CuttingTableAvailableForUse
        {
            // Same access and idle rule as the rotary flag, applied to the cutting table.
            get { return CuttingTableAttached && IsConnectedAndIdle; }
        }

        /// <summary>
        /// Whether SuperSpeed can be used to engraving (SuperSpeed installed in engraver)
        /// </summary>
        public bool SuperSpeedAvailableForUse
        {
            // SuperSpeedInstalled is refreshed from the SuperSpeed board flag on each full update.
            // This flag also needs a connected, FullControl, idle machine.
            get { return SuperSpeedInstalled && IsConnectedAndIdle; }
        }

        /// <summary>
        /// Tool tip for the Z height button
        /// </summary>
        public string ZHeightButtonToolTip
        {
            get
            {
                // Checks run in priority order and the first match supplies the text. Connection
                // and access come first, so they hide any lens, rotary or table message.
                if (!IsConnected)
                {
                    return transtext["Machine not connected"];
                }
                else if (Server.LoginVM.CurrentUser.Access < AccessLevels.FullControl)
                {
                    return transtext["Access level denied!"];
                }
                else if (!IsLens20 && !IsLens30 && !IsLensHP)
                {
                    return transtext["Must have lens attached before Z calibration can begin"];
                }
                else if (RotaryAttached)
                {
                    return transtext["Rotary attached, cannot calibrate Z Height"];
                }
                else if (CuttingTableAttached)
                {
                    return transtext["Cutting table attached, cannot calibrate Z Height"];
                }
                else if (IsLens20)
                {
                    return transtext["Set Z Height for 2 inch lens"];
                }
                else if (IsLens30)
                {
                    return transtext["Set Z Height for 3 inch lens"];
                }
                else if (IsLensHP)
                {
                    return transtext["Set Z Height for HDPFO inch lens"];
                }
                else
                {
                    return "ERROR";
                }
            }
        }

        /// <summary>
        /// Tool tip for the Autofocus button
        /// </summary>
        public string AutoFocusButtonToolTip
        {
            get
            {
                // Same connection-then-access order as the other button tooltips. Once both pass,
                // the text is fixed.
                if (!IsConnected)
                {
                    return transtext["Machine not connected"];
                }
                else if (Server.LoginVM.CurrentUser.Access < AccessLevels.FullControl)
                {
                    return transtext["Access level denied!"];
                }
                else
                {
                    return transtext["Setup ultrasonic focus"];
                }
            }
        }

        /// <summary>
        /// Tool tip for the Alignment Mode button
        /// </summary>
        public string AlignmentModeButtonToolTip
        {
            get
            {
                if (!IsConnected)
                {
                    return transtext["Machine not connected"];
                }
                else if (Server.LoginVM.CurrentUser.Access < AccessLevels.FullControl)
                {
                    return transtext["Access level denied!"];
                }
                else
                {
                    return transtext["Manually Fire the LASER!"];
                }
            }
        }

        /// <summary>
        /// Tool tip for the Camera cal button
        /// </summary>
        public string CameraCalButtonToolTip
        {
            get
            {
                if (!IsConnected)
                {
                    return transtext["Machine not connected"];
                }
                else if (Server.LoginVM.CurrentUser.Access < AccessLevels.FullControl)
                {
                    return transtext["Access level denied!"];
                }
                else
                {
                    return transtext["Perform camera calibration"];
                }
            }
        }

        /// <summary>
        /// Tool tip for the table button
        /// </summary>
        public string TableButtonToolTip
        {
            get
            {
                if (!IsConnected)
                {
                    return transtext["Machine not connected"];
                }
                else if (Server.LoginVM.CurrentUser.Access < AccessLevels.FullControl)
                {
                    return transtext["Access level denied!"];
                }
                else if (!CuttingTableAttached)
                {
                    return transtext["The cutting table is not present!"];
                }
                else
                {
                    return transtext["Conduct table adjustment"];
                }
            }
        }

        /// <summary>
        /// Tool tip for the superspeed button
        /// </summary>
        public string SuperspeedButtonToolTip
        {
            get
            {
                if (!IsConnected)
                {
                    return transtext["Machine not connected"];
                }
                else if (Server.LoginVM.CurrentUser.Access < AccessLevels.FullControl)
                {
                    return transtext["Access level denied!"];
                }
                else if (!SuperSpeedInstalled)
                {
                    return transtext["SuperSpeed module is not detected"];
                }
                else
                {
                    return transtext["Perform SuperSpeed calibration"];
                }
            }
        }

        /// <summary>
        /// Tool tip for the rotary button
        /// </summary>
        public string RotaryButtonToolTip
        {
            get
            {
                if (!IsConnected)
                {
                    return transtext["Machine not connected"];
                }
                else if (Server.LoginVM.CurrentUser.Access < AccessLevels.FullControl)
                {
                    return transtext["Access level denied!"];
                }
                else if (!RotaryAttached)
                {
                    return transtext["Rotary Axis is not detected"];
                }
                else
                {
                    return transtext["Perform Rotary Calibration"];
                }
            }
        }

        #endregion private props

        /// <summary>
        /// Cumulative store: each SetInfo, SetFullInfoAsync and SetPositions call merges into it,
        /// so keys missing from a later snapshot keep their earlier values. The Devinfo, Board and
        /// homing helpers all read from here, not from the incoming snapshot.
        /// </summary>
        private readonly KVS kvs = new KVS();

        /// <summary>
        /// Receives model, SuperSpeed and laser updates. Model and SuperSpeed updates are sent only
        /// when the server is not local, while lasers are sent in both cases, with an empty host
        /// when local.
        /// </summary>
        private readonly UcpInfo ucpInfo = new UcpInfo();

        /// <summary>
        /// The collections are created first because the design-mode peripheral and all later
        /// updates write into them. StatusMoreAlarms is created here since its setter is private.
        /// Starting values go through the setters, so listeners are notified of each initial state.
        /// </summary>
        public Machine(Model modelId) : base(modelId)
        {
            DataExchange = new ObservableDictionary<string, string>();
            FirmwareFPGASerial = new ObservableDictionary<string, string>();
            Alarms = new ObservableDictionary<string, string>();
            StatusMoreAlarms = new ObservableDictionary<string, string>();
            Interlocks = new ObservableDictionary<string, string>();
            Peripherals = new ObservableDictionary<string, PeripheralDevice>();
            Lasers = new ObservableDictionary<string, LaserInfo>();
            if (App.IsInDesignMode)
            {
                // Passing true for bAdd skips the PeriphsSupported check, so the designer always
                // shows one sample Keypad/LCD row with the given status text.
                AddOrRemovePeripheral(true, "Keypad/LCD", "104", PERIPHS_SUPPORTED.PERIPH_KEYPADLCD,
                    ()=>"SuperSpeed Deflection : 100, SuperSpeed Deflection : 1000");
            }
            // STATE_INITIAL keeps StatusAlarmVisibility collapsed and leaves StatusString on the
            // connecting text until the first SetInfo arrives.
            MachineState = MACHINE_STATES.STATE_INITIAL;
            EngravingState = ENGRAVING_STATE.Idle;
            VMType = VM_TYPE.VM_NOTCONNECTED;
            MachinePos = new Position();
            MaxPos = new Position();
            FieldWidthInches = 0.0;
            FieldHeightInches = 0.0;
            EngravingJobId = 0;
            EngravingPage = 0;
            EngravingCurrentTimeSec = 0;
            EngravingProjectedTimeSec = 0;
            StatusAlarm = string.Empty;
            SerialNumber = string.Empty;
            EditedSerialNumber = new SerialNumberVM();
            EditedModel = new ModelWriterVM();
        }

        #region KVS info sets

        /// <summary>
        /// This and the next five setters read their keys straight from the argument without
        /// merging it into kvs, so homing, board and device-info helpers never see these values.
        /// </summary>
        internal void SetScoreInfo(KVS info)
        {
            RegistrationScore = info.GetDouble("Score");
        }

        /// <summary>
        /// Reads four ints from one template-match snapshot. Each property notifies on its own only
        /// if its value changed.
        /// </summary>
        internal void SetTemplateMatchInfo(KVS info)
        {
            FastMatchScore = info.GetInt("FastMatchScore");
            PartialFidScore = info.GetInt("PartialFidScore");
            TemplateMatchXOffset = info.GetInt("XOffset");
            TemplateMatchYOffset = info.GetInt("YOffset");
        }

        internal void SetCalibrationInfo(KVS info)
        {
            Calibration = info.GetBool("Calibration");
        }

        internal void SetTestRegInfo(KVS info)
        {
            TestRegComplete = info.GetBool("TestRegComplete");
        }

        internal void SetPixelMilsXInfo(KVS info)
        {
            PixelMilsx = info.GetDouble("PixelMilsX");
        }

        internal void SetPixelMilsYInfo(KVS info)
        {
            PixelMilsy = info.GetDouble("PixelMilsY");
        }

        /// <summary>
        /// Applies a state snapshot: it merges into kvs, updates machine state, connection type and
        /// model, refreshes the model and serial editors, and records which peripherals are
        /// supported. It notifies the server when the engraving state changes.
        /// </summary>
        internal void SetInfo(KVS info)
        {
            // Merged first, so MachineState, VMType and ModelType come from the cumulative store
            // and survive snapshots that omit them. FieldWidth, FieldHeight, PeriphsSupported and
            // EngravingState are read from info alone.
            kvs.Merge(info);
            MACHINE_STATES newMachineState = (MACHINE_STATES)kvs.GetInt("MachineState");
            MachineState = newMachineState;
            VMType = (VM_TYPE)kvs.GetInt("VMType");
            Model newModelType = (Model)kvs.GetInt("ModelType");

            // Model.Invalid leaves ModelId and the field size untouched and resets the edited
            // serial number below. Any valid model reloads the field size in thousandths, e.g. a
            // FieldWidth of 12000 and FieldHeight of 18000 give 12.0 by 18.0 inches.
            if (newModelType != Model.Invalid)
            {
                ModelId = newModelType;
                FieldWidthInches = info.GetDouble("FieldWidth") / 1000.0;
                Server.OnEngraverChanged();
                FieldHeightInches = info.GetDouble("FieldHeight") / 1000.0;

                // The model is passed to ucpInfo with the server host only for a remote server.
                if (!Server.IsLocal)
                {
                    ucpInfo.UpdateModel(newModelType, Server.ServerHost);
                }
            }
            // Runs on every call, valid model or not, so the model editor always reflects the
            // current ModelId.
            EditedModel.Update(ModelId);
            if (newModelType == Model.Invalid)
            {
                EditedSerialNumber.Reset();
            }
            // Assigned here so that SetFullInfoAsync can use it when deciding whether an absent
            // peripheral's row is removed or kept as Not present.
            PeriphsSupported = (PERIPHS_SUPPORTED)info.GetInt("PeriphsSupported");
			
            ENGRAVING_STATE newEngravingState = (ENGRAVING_STATE)info.GetInt("EngravingState");
            // Compared before assigning, so Server.OnEngraverChanged fires only on a real
            // engraving state change and not on every snapshot.
            if (this.EngravingState != newEngravingState)
            {
                EngravingState = newEngravingState;
                Server.OnEngraverChanged();
            }
        }

        /// <summary>
        /// Per-axis homing flags read from the merged store. GetHomingStatusString uses them to
        /// list the axes currently homing.
        /// </summary>
        bool IsXhoming() { return kvs.GetBool("HomingBits_X"); }
        bool IsYhoming() { return kvs.GetBool("HomingBits_Y"); }
        bool IsZhoming() { return kvs.GetBool("HomingBits_Z"); }
        bool IsRhoming() { return kvs.GetBool("HomingBits_R"); }

        /// <summary>
        /// Per-axis homed flags from the merged store, listed by GetHomedStatusString in idle,
        /// paused and homing status texts.
        /// </summary>
        bool IsXhomed() { return kvs.GetBool("HomedBits_X"); }
        bool IsYhomed() { return kvs.GetBool("HomedBits_Y"); }
        bool IsZhomed() { return kvs.GetBool("HomedBits_Z"); }
        bool IsRhomed() { return kvs.GetBool("HomedBits_R"); }

        /// <summary>
        /// Board presence keys carry a Board_ prefix, so CheckBoard("Class4") reads Board_Class4.
        /// </summary>
        bool CheckBoard(string key) { return kvs.GetBool("Board_" + key); }

        /// <summary>
        /// Device info keys carry a DEVINFO_ prefix, and GetDevinfoVersion appends Version, so
        /// "Keypad" reads DEVINFO_KeypadVersion.
        /// </summary>
        private string GetDevinfoString(string key) { return kvs.GetString("DEVINFO_" + key); }
        private bool GetDevinfoBool(string key) { return kvs.GetBool("DEVINFO_" + key); }
        private int GetDevinfoInt(string key) { return kvs.GetInt("DEVINFO_" + key); }
        private string GetDevinfoVersion(string key) { return GetDevinfoString(key + "Version"); }

        /// <summary>
        /// Adds the display label with an empty value only when the flag is true. Because Alarms is
        /// cleared before these calls, a false flag simply leaves no entry.
        /// </summary>
        void ShowBool(ObservableDictionary<string, string> okvs, string key, string displayString)
        {
            if (GetDevinfoBool(key))
            {
                okvs.Add(displayString, "");
            }
        }

        /// <summary>
        /// Inserts ", " only when the builder already has text and the new part is not null or
        /// whitespace per TextUtilities. For example, "Lens: 2.0″" plus "Cone" gives "Lens: 2.0″,
        /// Cone", while an empty builder takes its first part with no leading comma.
        /// </summary>
        void AppendWithComma(StringBuilder sb, string strToAppend)
        {
            if (sb.Length > 0 && !TextUtilities.IsNullOrWhiteSpace(strToAppend))
            {
                    sb.Append(", ");
            }
            sb.Append(strToAppend);
        }

        /// <summary>
        /// Three outcomes. If absent and not in PeriphsSupported, the row is removed. If absent but
        /// supported, the row stays, marked Not present with an empty version. If present, the row
        /// takes the version and the status from getStatus, or an empty status when getStatus is
        /// null.
        /// </summary>
        void AddOrRemovePeripheral(bool bAdd, string name, string version, PERIPHS_SUPPORTED periph, Func<string> getStatus)
        {
            if (!bAdd && ((PeriphsSupported & periph) == 0))
            {
                Peripherals.Remove(name);
                return;
            }
            // getStatus runs only when bAdd is true. Side effects inside a callback, such as the
            // lens update in the carriage status, therefore happen only for present peripherals.
            string status = !bAdd ? transtext["Not present"] : (getStatus == null ? "" : getStatus());
            PeripheralDevice periphDevice;
            // An existing row is changed in place rather than removed and re-added, so the
            // observable dictionary sees no remove/add pair on each update.
            bool preexists = Peripherals.TryGetValue(name, out periphDevice);
            if (!preexists)
                periphDevice = new PeripheralDevice();
            periphDevice.Status = status;
            periphDevice.Version = bAdd ? version : "";
            periphDevice.IsPresent = bAdd;
            if (!preexists)
                Peripherals.Add(name, periphDevice);
        }

        /// <summary>
        /// Rebuilds the display collections from a full device-info snapshot in a fixed order:
        /// identity rows, interlocks, alarms, the combined status alarm, peripherals, fixture and
        /// lasers. The status alarm step must follow both Alarms and Interlocks, because it merges
        /// them. The only awaited call is the laser settings reload, which runs only when the
        /// lasers changed.
        /// </summary>
        internal async Task SetFullInfoAsync(KVS info)
        {
            kvs.Merge(info);
            // rebinding to dictionary is incredibly CPU-expensive, so modify one field at a time
            if (App.VM.UIVM.IsDiagnosticsDialogUp)
                DataExchange.Merge(info);

            // Written by indexer, so the translated keys are created on first use and overwritten
            // afterwards.
            FirmwareFPGASerial[transtext["Firmware version"]] = info.GetString("DEVINFO_FirmwareVersion");
            FirmwareFPGASerial[transtext["FPGA version"]] = info.GetString("DEVINFO_FPGAVersion");

            // A number made only of zeros and dashes is blanked, so "0000-0000" becomes empty.
            // When the key gives null, the null check skips the display row and the editor update.
            SerialNumber = info.GetString("SerialNumber");
            if (SerialNumber != null)
            {
                // get rid of VIP serial numbers that are all zeros
                if (SerialNumber.All(ch => ch == '0' || ch == '-'))
                    SerialNumber = string.Empty;
                FirmwareFPGASerial[transtext["Serial number"]] = SerialNumber;
                EditedSerialNumber.Update(SerialNumber);
            }

            // Cleared on each call. The else-if chains below record only the first open door they
            // find, so two open doors still produce a single message.
            Interlocks.Clear();
            // On a Class4 board, leftDoor maps to a different message and rightDoor is not
            // checked. The remaining door order matches the other branch.
            if (CheckBoard("Class4"))
            {
                if (GetDevinfoBool("leftDoor"))
                    Interlocks.Add(transtext["(Engage Class 4 key & open shutter"], "");
                else if (GetDevinfoBool("frontDoor") || GetDevinfoBool("frontRightDoor"))
                    Interlocks.Add(transtext["Front door open"], "");
                else if (GetDevinfoBool("frontLeftDoor"))
                    Interlocks.Add(transtext["Front door open (LEFT SIDE ONLY)"], "");
                else if (GetDevinfoBool("topDoor") || GetDevinfoBool("topLeftDoor"))
                    Interlocks.Add(transtext["Top door open"], "");
                else if (GetDevinfoBool("topRightDoor"))
                    Interlocks.Add(transtext["Top door open (RIGHT SIDE ONLY)"], "");
                else if (GetDevinfoBool("rearDoor"))
                    Interlocks.Add(transtext["Rear door open"], "");
            }
            else
            {
                if (GetDevinfoBool("leftDoor"))
                    Interlocks.Add(transtext["Left door open"], "");
                else if (GetDevinfoBool("rightDoor"))
                    Interlocks.Add(transtext["Right door open"], "");
                else if (GetDevinfoBool("frontDoor") || GetDevinfoBool("frontRightDoor"))
                    Interlocks.Add(transtext["Front door open"], "");
                else if (GetDevinfoBool("frontLeftDoor"))
                    Interlocks.Add(transtext["Front door open (LEFT SIDE ONLY)"], "");
                else if (GetDevinfoBool("topDoor") || GetDevinfoBool("topLeftDoor"))
                    Interlocks.Add(transtext["Top door open"], "");
                else if (GetDevinfoBool("topRightDoor"))
                    Interlocks.Add(transtext["Top door open (RIGHT SIDE ONLY)"], "");
                else if (GetDevinfoBool("rearDoor"))
                    Interlocks.Add(transtext["Rear door open"], "");
            }
            // Read from info rather than kvs, so the Desktop Mode entry reflects only this
            // snapshot.
            if (info.GetBool("DesktopMode"))
            {
                Interlocks.Add(transtext["Desktop Mode"], "");
            }

            // Each alarm row comes from a DEVINFO_ flag in the merged store, added in this fixed
            // order.
            Alarms.Clear();
            ShowBool(Alarms, "fireAlarm", transtext["High temperature"]);
            ShowBool(Alarms, "lowBattery", transtext["Low battery"]);
            ShowBool(Alarms, "motionFault", transtext["Motion fault"]);
            ShowBool(Alarms, "PacketMisaligned", transtext["FPGA error"]);
            ShowBool(Alarms, "FPGAXAxisFault",transtext["X-axis fault"]);
            ShowBool(Alarms, "Laser1Fault", transtext["Laser 1 fault"]);
            ShowBool(Alarms, "Laser2Fault", transtext["Laser 2 fault"]);
            ShowBool(Alarms, "Laser3Fault", transtext["Laser 3 fault"]);

            // The combined list is built from Alarms and then Interlocks. The first entry it
            // enumerates becomes StatusAlarm, and a count of the rest is appended. For example,
            // three entries give "<first>, 2 more".
            StatusMoreAlarms.Clear();
            StatusMoreAlarms.Merge(Alarms);
            StatusMoreAlarms.Merge(Interlocks);
            if (StatusMoreAlarms.Count == 0)
            {
                // An empty StatusAlarm makes StatusAlarmVisibility collapse through the setter's
                // notification.
                StatusAlarm = string.Empty;
            }
            else
            {
                StatusAlarm = StatusMoreAlarms.First().Key;

                if (StatusMoreAlarms.Count > 1)
                {
                    StatusAlarm += ", " + (StatusMoreAlarms.Count - 1).ToInvariantString() + " " + transtext["more"];
                }

                // Remove the first StatusAlarm, since it's being displayed in the main window
                StatusMoreAlarms.Remove(StatusMoreAlarms.First().Key);
            }

            // The keypad row has no status callback, so its status stays empty when the keypad is
            // present.
            AddOrRemovePeripheral(CheckBoard("KeypadDisplay"), transtext["Keypad/LCD"], GetDevinfoVersion("Keypad"), PERIPHS_SUPPORTED.PERIPH_KEYPADLCD, null);

            bool isCarriage = CheckBoard("CarriageBoard");
            // The carriage status reports lens, cone, back sweep and autofocus sensor state. Its
            // callback also refreshes LensType, so the lens flags only update while the carriage
            // board is present.
            AddOrRemovePeripheral(isCarriage, transtext["Carriage"], GetDevinfoVersion("CarriageSensor"), PERIPHS_SUPPORTED.PERIPH_CARRIAGE,
                () =>
                {
                    StringBuilder sb = new StringBuilder();
                    LENSTYPE lensType = (LENSTYPE)GetDevinfoInt("lensType");
                    // This is the only place LensType is assigned. The setter raises the
                    // lens-dependent flags and tooltips.
                    LensType = lensType;
                    string lensString = "-";
                    // Lens15, Lens25, Lens40 and the lettered lenses get text here but fall
                    // outside the IsLens20/30/HP groups. They appear in the carriage row while
                    // LensText reports Not Installed. Unlisted values keep the dash.
                    switch (lensType)
                    {
                        case LENSTYPE.Lens15:
                            lensString = "1.5″";
                            break;
                        case LENSTYPE.Lens20:
                            lensString = "2.0″";
                            break;
                        case LENSTYPE.Lens25:
                            lensString = "2.5″";
                            break;
                        case LENSTYPE.Lens30:
                            lensString = "3.0″";
                            break;
                        case LENSTYPE.LensHP:
                            lensString = "HP";
                            break;
                        case LENSTYPE.Lens40:
                            lensString = "4.0″";
                            break;
                        case LENSTYPE.Lens2MW:
                        case LENSTYPE.Lens2MWH:
                            lensString = "2.0″MW";
                            break;
                        case LENSTYPE.Lens3MWH:
                            lensString = "3.0″MW";
                            break;
                        case LENSTYPE.LensF:
                            lensString = "F";
                            break;
                        case LENSTYPE.LensG:
                            lensString = "G";
                            break;
                        case LENSTYPE.LensH:
                            lensString = "H";
                            break;
                        default:
                            break;
                    }
                    sb.Append(transtext["Lens"] + ": " + lensString);
                    if (GetDevinfoBool("cone"))
                    {
                        AppendWithComma(sb, transtext["Cone"]);
                    }
                    if (GetDevinfoBool("backsweep"))
                    {
                        AppendWithComma(sb, transtext["Back sweep"]);
                    }
                    // The autofocus text is always appended, giving for example "Lens: 3.0″, Back
                    // sweep, Autofocus: sensor unblocked".
                    AppendWithComma(sb, GetDevinfoBool("autoFocusBlocked") ? transtext["Autofocus: sensor blocked"] : transtext["Autofocus: sensor unblocked"]);
                    return sb.ToString();
                });
            // Each servo row lists every servoFields value, read from keys such as
            // ServoXBits_Motion Ready, in the array's order.
            AddOrRemovePeripheral(CheckBoard("ServoX"), transtext["X-Servo"], GetDevinfoVersion("ServoX"), PERIPHS_SUPPORTED.PERIPH_SERVOX, 
                () => GetDevinfoServo("ServoXBits"));
            AddOrRemovePeripheral(CheckBoard("ServoY"), transtext["Y-Servo"], GetDevinfoVersion("ServoY"), PERIPHS_SUPPORTED.PERIPH_SERVOY, 
                () => GetDevinfoServo("ServoYBits"));
            AddOrRemovePeripheral(CheckBoard("ServoZ"), transtext["Z-Servo"], GetDevinfoVersion("ServoZ"), PERIPHS_SUPPORTED.PERIPH_SERVOZ, 
                () => GetDevinfoServo("ServoZBits"));
            AddOrRemovePeripheral(CheckBoard("ServoR"), transtext["R-Servo"], GetDevinfoVersion("ServoR"), PERIPHS_SUPPORTED.PERIPH_SERVOR, 
                () => GetDevinfoServo("ServoRBits"));
            AddOrRemovePeripheral(CheckBoard("PowerControl"), transtext["DC/AC power control"], GetDevinfoVersion("PowerControl"), PERIPHS_SUPPORTED.PERIPH_POWERCONTROL, 
                () => GetDevinfoPowerControl());
            AddOrRemovePeripheral(CheckBoard("Backplane"), transtext["Backplane I/O"], GetDevinfoVersion("Backplane"), PERIPHS_SUPPORTED.PERIPH_BACKPLANEIO, 
                () => GetDevinfoBackplane());
            AddOrRemovePeripheral(CheckBoard("CpuVoltMon"), transtext["CPU voltage monitor"], GetDevinfoVersion("CpuVoltage"), PERIPHS_SUPPORTED.PERIPH_CPUVOLTMON, 
                () => GetDevinfoCpuVoltageMonitor());
            // Passed true, so the fire suppressant row is always present, whatever the board flags
            // say.
            AddOrRemovePeripheral(true, transtext["Fire suppressant"], GetDevinfoVersion("FireSuppression"), PERIPHS_SUPPORTED.PERIPH_FIRESUPPRESSION,
                () => GetDevinfoFireSuppression());
            // Always present as well. PERIPH_EVERYTHING only matters on the removal path, which
            // bAdd true never takes.
            AddOrRemovePeripheral(true, transtext["Exhaust flow sensor"], GetDevinfoVersion("ExhaustFlow"), PERIPHS_SUPPORTED.PERIPH_EVERYTHING,
                () => GetDevinfoExhaustFlowSensor());
            // Shared formatter for the Class4 key switch and compressor rows.
            Func<bool, string> toOnOff = (b) => b ? transtext["ON"] : transtext["OFF"];
            AddOrRemovePeripheral(CheckBoard("Class4"), transtext["Class4 switch"], GetDevinfoVersion("Class4"), PERIPHS_SUPPORTED.PERIPH_CLASS4, 
                () => toOnOff(GetDevinfoBool("class4KeySwitch")));
            AddOrRemovePeripheral(CheckBoard("AirAssist"), transtext["Air assist"], GetDevinfoVersion("AirAssist"), PERIPHS_SUPPORTED.PERIPH_AIRASSIST,
                () =>
                {
                    // The first part is chosen by priority: airAssistFault, read from this
                    // snapshot, beats low pressure, which beats Air OK. The cone PSI value is
                    // always appended after a comma.
                    StringBuilder sb = new StringBuilder(info.GetBool("airAssistFault") ? transtext["No 48V"] :
                        GetDevinfoBool("airPressureLow") ? transtext["Pressure low"] : transtext["Air OK"]);
                    AppendWithComma(sb, transtext["Cone PSI"] + " " + GetDevinfoInt("nConePSI"));
                    return sb.ToString();
                });
            AddOrRemovePeripheral(CheckBoard("Compressor"), transtext["Compressor"], GetDevinfoVersion("Compressor"), PERIPHS_SUPPORTED.PERIPH_COMPRESSOR, 
                () => toOnOff(GetDevinfoBool("compressorOn")));
            
            // The builder starts empty, so AppendWithComma adds no separator and the row shows
            // only the deflection text.
            AddOrRemovePeripheral(CheckBoard("SuperSpeed"), transtext["super-speed"], GetDevinfoVersion("SuperSpeed"), PERIPHS_SUPPORTED.PERIPH_SUPERSPEED,
                () =>
                {
                    StringBuilder sb = new StringBuilder();
                    AppendWithComma(sb, transtext["Super-Speed-deflection"] + " " + GetDevinfoString("nSuperSpeedDeflection"));
                    return sb.ToString();
                });
            // Set after the row is built from the same board flag, then sent to ucpInfo only for a
            // remote server.
            SuperSpeedInstalled = CheckBoard("SuperSpeed");
            if (!Server.IsLocal)
            {
                ucpInfo.UpdateSuperSpeed(ModelId, SuperSpeedInstalled, Server.ServerHost);
            }
            // Both pin strings must parse as ints, or the status stays empty. Each term masks one
            // bit and shifts it down. The post-increment runs after the mask is built, so the
            // index walks bits 0 to 5 for inputs and 0 to 1 for outputs. For example, inputPins 5
            // and outputPins 2 give "Inputs: 1, 0, 1, 0, 0, 0, Outputs: 0, 1".
            AddOrRemovePeripheral(CheckBoard("AutoPort"), transtext["Automation port"], GetDevinfoVersion("AutoPort"), PERIPHS_SUPPORTED.PERIPH_AUTOMATIONPORT,
                () =>
                {
                    StringBuilder sb = new StringBuilder();
                    int inputPins = 0;
                    int outputPins = 0;
                    if (int.TryParse(GetDevinfoString("autoInputPins"), out inputPins) && int.TryParse(GetDevinfoString("autoOutputPins"), out outputPins))
                    {
                        int inpinsi = 0;
                        int outpinsi = 0;
                        AppendWithComma(sb, transtext["Inputs:"] + " " + 
                            ((inputPins & (0x01 << inpinsi)) >> inpinsi++).ToString() + ", " +
                            ((inputPins & (0x01 << inpinsi)) >> inpinsi++).ToString() + ", " +
                            ((inputPins & (0x01 << inpinsi)) >> inpinsi++).ToString() + ", " +
                            ((inputPins & (0x01 << inpinsi)) >> inpinsi++).ToString() + ", " +
                            ((inputPins & (0x01 << inpinsi)) >> inpinsi++).ToString() + ", " +
                            ((inputPins & (0x01 << inpinsi)) >> inpinsi++).ToString() + ", " + 
                        transtext["Outputs:"] + " " +
                            ((outputPins & (0x01 << outpinsi)) >> outpinsi++).ToString() + ", " +
                            ((outputPins & (0x01 << outpinsi)) >> outpinsi++).ToString());
                    }
                    return sb.ToString();
                });
            // Camera presence comes from CameraEnabled in this snapshot, not from a board flag,
            // and the row never has a version.
            AddOrRemovePeripheral(info.GetBool("CameraEnabled"), transtext["Camera"], "", PERIPHS_SUPPORTED.PERIPH_CAMERA,
                () => GetDevinfoCamera());
            AddOrRemovePeripheral(CheckBoard("Aeolus"), transtext["Air cleaner"], GetDevinfoVersion("Aeolus"), PERIPHS_SUPPORTED.PERIPH_AEOLUS,
                () => GetDevinfoAeolus());

            // Any fixture value not listed shows None. The row passes true with PERIPH_EVERYTHING,
            // so it is always present.
            FixtureType = (FIXTURE_TYPES)info.GetInt("nFixtureType");
            string fixtureName = FixtureType == FIXTURE_TYPES.FIXTURE_CUTTING ? transtext["Cutting table"]
                : FixtureType == FIXTURE_TYPES.FIXTURE_PINTABLE ? transtext["Pin table"]
                : FixtureType == FIXTURE_TYPES.FIXTURE_ROTARY ? transtext["Rotary"]
                : FixtureType == FIXTURE_TYPES.FIXTURE_STANDARD ? transtext["Standard"]
                : transtext["None"];
            AddOrRemovePeripheral(true, transtext["Fixture"], "", PERIPHS_SUPPORTED.PERIPH_EVERYTHING, 
                () => fixtureName);

            // Note: when one writes a new LaserInfo type make sure to order the new lasers in LaserInfo.SortOrder.

            LaserInfo[] newLasers = new LaserInfo[] { new LaserInfo(kvs, 1), new LaserInfo(kvs, 2), new LaserInfo(kvs, 4) };
            // Three LaserInfo values are built from the cumulative kvs with the arguments 1, 2 and
            // 4. A change is flagged when a display key is new or its stored entry compares
            // unequal, and only that entry is replaced.
            bool bLaserInfoChanged = false;
            foreach (LaserInfo li in newLasers)
            {
                string displayString = LaserInfo.WhichToString(li.WhichLaser);
                if (!Lasers.ContainsKey(displayString) || li != Lasers[displayString])
                {
                    bLaserInfoChanged = true;
                    Lasers[displayString] = li;
                }
            }
            // Runs only when a laser changed: it updates the selected job's estimator indexes,
            // awaits the laser settings reload from kvs, then updates ucpInfo with the server host
            // when remote and an empty host when local.
            if (bLaserInfoChanged)
            {
                this.Server.PrintQueue.SelectedJob.UpdateSelectedEstimatorIndexes(this);
                await Server.SystemSettings.GetLasersAsync(kvs);
                if (!Server.IsLocal)
                {
                    ucpInfo.UpdateLasers(ModelId, newLasers, Server.ServerHost);
                }
                else
                {
                    ucpInfo.UpdateLasers(ModelId, newLasers, "");
                }
            }
        }

        /// <summary>
        /// Formats one field as "name: value" from the kvs key prefix+name. Prefix ServoXBits_ and
        /// field Homed read ServoXBits_Homed.
        /// </summary>
        string PeriphsStringData(string prefix, string field)
        {
            return field + ": " + kvs.GetString(prefix + field);
        }

        /// <summary>
        /// An empty list gives an empty string. Otherwise the fields are joined with ", " in array
        /// order. Since each part starts with a field name, AppendWithComma always inserts the
        /// separator here.
        /// </summary>
        string PeriphsString(string prefix, string[] sList)
        {
            if (sList.Length == 0)
                return "";
            StringBuilder sb = new StringBuilder(PeriphsStringData(prefix, sList[0]));
            for (int i = 1; i < sList.Length; ++i)
            {
                AppendWithComma(sb, PeriphsStringData(prefix, sList[i]));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The array order is the display order, and each entry is also the key suffix read from
        /// kvs. Renaming an entry therefore changes which key is read.
        /// </summary>
        readonly string[] servoFields = { "Motion Ready", "Motor Enabled", "Motor Fault", "Error Flag", "DC Error", "Index Pulse",
                   "Near Home Limit", "Home Limit", "Pos Limit", "Neg Limit", "Trace Buffer Trigger", "Trace Buffer Full",
                   "CPU LED", "Servo LED", "Error LED", "Calibrated", "Homed" };
        string GetDevinfoServo(string servoName)
        {
            return PeriphsString(servoName + "_", servoFields);
        }
        /// <summary>
        /// Read under the PowerControlBits_ prefix by the power control row.
        /// </summary>
        readonly string[] powerFields = { "Air Bearing PSI", "degreesC",
                      "CPU/servo/MW DC-Ok", "AC for CPU/servo/MW", "AC for lasers", "Laser1 Power", "Laser1 DC-Ok",
                      "Laser2 Power", "Laser2 DC-Ok", "Shutdown" };
        string GetDevinfoPowerControl()
        {
            return PeriphsString("PowerControlBits_", powerFields);
        }
        /// <summary>
        /// Read under the BackplaneBits_ prefix by the backplane row.
        /// </summary>
        readonly string[] backplaneFields = { "AutoFocus", "Door On", "Exhaust On", "Lighting On", "Rear Fan On", "No Rotary" };
        string GetDevinfoBackplane()
        {
            return PeriphsString("BackplaneBits_", backplaneFields);
        }
        /// <summary>
        /// Read under the CpuVoltageBits_ prefix by the CPU voltage monitor row.
        /// </summary>
        readonly string[] cpuVoltageMonitorFields = { "degreesC", "1.2V", "2.5V", "3.0V", "3.3V", "5.0V", "13.6V", "48V" };
        string GetDevinfoCpuVoltageMonitor()
        {
            return PeriphsString("CpuVoltageBits_", cpuVoltageMonitorFields);
        }
        readonly string[] fireSuppressionFields = { "Status" };
        string GetDevinfoFireSuppression()
        {
            return PeriphsString("FireSuppression_", fireSuppressionFields);
        }
        readonly string[] exhaustFlowSensorFields = { "Sensor" };
        string GetDevinfoExhaustFlowSensor()
        {
            return PeriphsString("ExhaustFlow_", exhaustFlowSensorFields);
        }
        /// <summary>
        /// Read under the Camera_ prefix, shown only while CameraEnabled is set.
        /// </summary>
        readonly string[] cameraFields = { "Offset.x", "Offset.y", "Dx (mils/pix)", "Dy (mils/pix)", "Point1", "Point2", "Point3", "Point4" };
        string GetDevinfoCamera()
        {
            return PeriphsString("Camera_", cameraFields);
        }
        /// <summary>
        /// Read under the Aeolus_ prefix for the air cleaner row, which depends on the same
        /// Board_Aeolus flag as HasAeolus.
        /// </summary>
        readonly string[] aeolusFields = { "Mode", "Flow", "Flow status", "Pre filter", "Pre filter life", "Hepa filter", "Hepa filter life", "Carbon filter", "Carbon filter life", "CO status" };
        string GetDevinfoAeolus()
        {
            return PeriphsString("Aeolus_", aeolusFields);
        }

        /// <summary>
        /// Merges first so the positions also land in kvs. It then parses both positions and passes
        /// the machine position, together with the rotary state, to the preview caret.
        /// </summary>
        internal void SetPositions(KVS positions)
        {
            kvs.Merge(positions);
            MachinePos = Position.Parse(positions.GetString("MachinePos"));
            MaxPos = Position.Parse(positions.GetString("MaxPos"));
            Server.PreviewVM.UpdateCaretPosition(MachinePos, RotaryAttached);
        }

        /// <summary>
        /// The job id is read as hex and the page as an int. Elapsed and projected times are read
        /// as uints. Each private setter raises its own progress, time and status-text names.
        /// </summary>
        internal void SetEngravingProgress(KVS progress)
        {
            EngravingJobId = progress.GetHex("Id");
            EngravingPage = progress.GetInt("Page");
            EngravingCurrentTimeSec = progress.GetUInt("CurrentTimeSec");
            EngravingProjectedTimeSec = progress.GetUInt("ProjectedTimeSec");
        }
        #endregion KVS info sets

        #region driven value
        public bool IsStopped
        {
            // True only when the device reports FPGAStop while FPGAEngraving is 0.
            get { return GetDevinfoBool("FPGAStop") && GetDevinfoInt("FPGAEngraving") == 0; }
        }

        public bool IsIdle
        {
            // A paused machine counts as idle here.
            get { return MachineState == MACHINE_STATES.STATE_IDLE || MachineState == MACHINE_STATES.STATE_PAUSED; }
        }

        public bool IsConnected
        {
            // Needs both a valid model from the base class and a connection type other than
            // VM_NOTCONNECTED.
            get { return IsValidModel && VMType != VM_TYPE.VM_NOTCONNECTED; }
        }

        public bool IsConnectedAndOperable
        {
            get { return IsConnected && Server.LoginVM.CurrentUser.Access >= AccessLevels.FullControl; }
        }

        public bool IsConnectedAndIdle
        {
            // The idle test reads Server.ConnectedMachine.IsIdle rather than this instance's
            // IsIdle.
            get { return IsConnectedAndOperable && Server.ConnectedMachine.IsIdle; }
        }

        private Page SelectedPage
        {
            // Falls back to Page.DummyPage when Server is null, so the running time and
            // current-job checks still have a page to compare against.
            get { return Server != null ? Server.PrintQueue.SelectedJob.SelectedPage : Page.DummyPage; }
        }

        private uint engravingJobId;
        public uint EngravingJobId
        {
            get { return engravingJobId; }
            // The job id takes part in IsEngravingCurrentJob, so a change refreshes the running
            // time and progress bar visibility too.
            private set
            {
                if (Object.Equals(engravingJobId, value))
                    return;
                engravingJobId = value;
                RaisePropertyChanged("IsEngravingCurrentJob");
                RaisePropertyChanged("RunningTimeString");
                RaisePropertyChanged("ShouldShowProgressBar");
                RaisePropertyChanged("EngravingJobId");
            }
        }


        private int engravingPage;
        private int EngravingPage
        {
            get { return engravingPage; }
            set
            {
                if (Object.Equals(engravingPage, value))
                    return;
                engravingPage = value;
                RaisePropertyChanged("IsEngravingCurrentJob");
                RaisePropertyChanged("RunningTimeString");
                RaisePropertyChanged("ShouldShowProgressBar");
                RaisePropertyChanged("EngravingPage");
            }
        }

        private uint engravingCurrentTimeSec;
        private uint EngravingCurrentTimeSec
        {
            get { return engravingCurrentTimeSec; }
            set
            {
                // Elapsed time drives the percent, the pre-start countdown and StatusString, which
                // is why all of them are raised here.
                if (Object.Equals(engravingCurrentTimeSec, value))
                    return;
                engravingCurrentTimeSec = value;
                RaisePropertyChanged("RunningTimeString");
                RaisePropertyChanged("JobProgressPercents");
                RaisePropertyChanged("JobProgressPercentsString");
                RaisePropertyChanged("PreStartSecondsString");
                RaisePropertyChanged("StatusString");
                RaisePropertyChanged("EngravingCurrentTimeSec");
            }
        }

        private uint engravingProjectedTimeSec;
        private uint EngravingProjectedTimeSec
        {
            get { return engravingProjectedTimeSec; }
            set
            {
                if (Object.Equals(engravingProjectedTimeSec, value))
                    return;
                engravingProjectedTimeSec = value;
                RaisePropertyChanged("RunningTimeString");
                RaisePropertyChanged("ShouldShowProgressBar");
                RaisePropertyChanged("JobProgressPercents");
                RaisePropertyChanged("JobProgressPercentsString");
                RaisePropertyChanged("EngravingProjectedTimeSec");
            }
        }

        public bool ShouldShowRunningTime
        {
            // Always true, so the running time field is never hidden by this flag.
            get { return true; }
        }

        public string RunningTimeString
        {
            get
            {
                string displayString = string.Empty;
                // While the selected page is the live job, the text shows elapsed time, plus " /
                // projected" once a projection exists. Otherwise it shows the selected page's last
                // completed time, or stays empty when that time is 0.
                if (IsEngravingOrPaused && IsEngravingCurrentJob)
                {
                    displayString = Utils.SecondsToJobTimeString((long)EngravingCurrentTimeSec);
                    if (EngravingProjectedTimeSec > 0)
                        displayString += " / " + Utils.SecondsToJobTimeString((long)EngravingProjectedTimeSec);
                }
                else if (SelectedPage.LastCompletedTimeSec > 0)
                {
                    displayString = Utils.SecondsToJobTimeString((long)SelectedPage.LastCompletedTimeSec);
                }
                return displayString;
            }
        }

        public bool ShouldShowProgressBar
        {
            get
            {
                // Needs an active or paused engraving of the selected page and a nonzero
                // projection, which also prevents dividing by zero in the percent below.
                return IsEngravingOrPaused && IsEngravingCurrentJob && EngravingProjectedTimeSec != 0;
            }
        }

        public uint JobProgressPercents
        {
            // Integer percent in uint arithmetic, truncated, capped at 100, and 0 with no
            // projection. For example, 59 of 120 seconds gives 5900/120 = 49, and 130 of 120 gives
            // 108, capped to 100.
            get { return EngravingProjectedTimeSec != 0 ? Math.Min(100, (EngravingCurrentTimeSec * 100) / EngravingProjectedTimeSec) : 0; }
        }

        // format string would break Mono
        // https://bugzilla.xamarin.com/show_bug.cgi?id=42607
        public string JobProgressPercentsString
        {
            get { return JobProgressPercents + "%"; }
        }

        public bool CanStart
        {
            get 
            {
                // Needs a connected, FullControl user, with both the engraving state and the
                // machine state idle or paused.
                return IsConnectedAndOperable &&
                    (EngravingState == ENGRAVING_STATE.Idle || EngravingState == ENGRAVING_STATE.Paused) &&
                    (MachineState == MACHINE_STATES.STATE_IDLE || MachineState == MACHINE_STATES.STATE_PAUSED);
            }
        }

        public bool CanPause
        {
            get
            {
                // While the device reports bPausing, another pause is not offered, even though the
                // engraving state is still Engraving or PreEngraving.
                return IsConnectedAndOperable
                    && (EngravingState == ENGRAVING_STATE.Engraving || EngravingState == ENGRAVING_STATE.PreEngraving) && !GetDevinfoBool("bPausing");
            }
        }

        public bool CanResume
        {
            get
            {
                return IsConnectedAndOperable
                    && EngravingState == ENGRAVING_STATE.Paused;
            }
        }

        public bool CanMoveZ
        {
            // Z motion uses exactly the same conditions as XY motion.
            get { return CanMoveXY; }
        }

        public bool CanHomeXY
        {
            // Homing either axis group uses the CanStart conditions, so it is not offered during
            // manual motion.
            get { return CanStart; }
        }

        public bool CanHomeZ
        {
            get { return CanStart; }
        }

        public bool CanMoveXY
        {
            get
            {
                // Like CanStart, but it also allows the two manual motion states, so jogging stays
                // enabled while a manual move is in progress.
                return IsConnectedAndOperable
                    && (EngravingState == ENGRAVING_STATE.Idle || EngravingState == ENGRAVING_STATE.Paused)
                    && (MachineState == MACHINE_STATES.STATE_IDLE || MachineState == MACHINE_STATES.STATE_PAUSED || MachineState == MACHINE_STATES.STATE_MANUALMOTIONXY || MachineState == MACHINE_STATES.STATE_MANUALMOTIONZ);
            }
        }

        private bool IsEngravingOrPaused
        {
            // Estimating and Idle are excluded, so an estimate does not show the live running time
            // or progress bar.
            get { return EngravingState == ENGRAVING_STATE.Engraving || EngravingState == ENGRAVING_STATE.PreEngraving || EngravingState == ENGRAVING_STATE.Pausing || EngravingState == ENGRAVING_STATE.Paused; }
        }
        private bool IsEngravingCurrentJob
        {
            // Compares the selected page's id with one built from the engraving job id and page,
            // so switching the selection away from the live page hides its progress.
            get { return SelectedPage.PageId == new PageId(EngravingJobId, EngravingPage); }
        }

        internal void OnSelectedPageChanged()
        {
            // Called from outside when the selection changes, since SelectedPage has no setter to
            // raise these names.
            NotifyPropertiesChanged("SelectedPage", "RunningTimeString", "ShouldShowRunningTime", "ShouldShowProgressBar");
        }
        #endregion driven value

        #region Target Caret position
        private double targetCaretPositionInchesX;
        public double TargetCaretPositionInchesX
        {
            get { return targetCaretPositionInchesX; }
            set
            {
                if (Object.Equals(targetCaretPositionInchesX, value))
                    return;
                // Stored in inches. The converted TargetCaretPositionX is raised together with it.
                targetCaretPositionInchesX = value;
                RaisePropertyChanged("TargetCaretPositionX");
                RaisePropertyChanged("TargetCaretPositionInchesX");
            }
        }

        private double targetCaretPositionInchesY;
        public double TargetCaretPositionInchesY
        {
            get { return targetCaretPositionInchesY; }
            set
            {
                if (Object.Equals(targetCaretPositionInchesY, value))
                    return;
                targetCaretPositionInchesY = value;
                RaisePropertyChanged("TargetCaretPositionY");
                RaisePropertyChanged("TargetCaretPositionInchesY");
            }
        }

        private double targetCaretPositionInchesZ;
        public double TargetCaretPositionInchesZ
        {
            get { return targetCaretPositionInchesZ; }
            // Unlike X and Y, the inch setter is private, so outside code sets Z only through the
            // unit-converting property.
            private set
            {
                if (Object.Equals(targetCaretPositionInchesZ, value))
                    return;
                targetCaretPositionInchesZ = value;
                RaisePropertyChanged("TargetCaretPositionZ");
                RaisePropertyChanged("TargetCaretPositionInchesZ");
            }
        }

        [ShouldRefreshOnUnitsChange]
        public double TargetCaretPositionX
        {
            // The getter converts the stored inches to current units. The setter compares in
            // current units and then stores the value converted back to inches.
            get { return Server.SystemSettings.InchesToCurrentUnits(TargetCaretPositionInchesX); }
            set
            {
                if (Object.Equals(TargetCaretPositionX, value))
                    return;
                TargetCaretPositionInchesX = Server.SystemSettings.CurrentUnitsToInches(value);
                RaisePropertyChanged("TargetCaretPositionX");
            }
        }

        [ShouldRefreshOnUnitsChange]
        public double TargetCaretPositionY
        {
            get { return Server.SystemSettings.InchesToCurrentUnits(TargetCaretPositionInchesY); }
            set
            {
                if (Object.Equals(TargetCaretPositionY, value))
                    return;
                TargetCaretPositionInchesY = Server.SystemSettings.CurrentUnitsToInches(value);
                RaisePropertyChanged("TargetCaretPositionY");
            }
        }

        [ShouldRefreshOnUnitsChange]
        public double TargetCaretPositionZ
        {
            get { return Server.SystemSettings.InchesToCurrentUnits(TargetCaretPositionInchesZ); }
            set
            {
                if (Object.Equals(TargetCaretPositionZ, value))
                    return;
                TargetCaretPositionInchesZ = Server.SystemSettings.CurrentUnitsToInches(value);
                RaisePropertyChanged("TargetCaretPositionZ");
            }
        }
        #endregion Target Caret position

        private string statusAlarm;
        public string StatusAlarm
        {
            get { return statusAlarm; }
            set
            {
                // Ordinal comparison. The change also refreshes StatusAlarmVisibility, which
                // depends on the text being non-empty.
                if (string.Equals(statusAlarm, value, StringComparison.Ordinal))
                    return;
                statusAlarm = value;
                RaisePropertyChanged("StatusAlarmVisibility");
                RaisePropertyChanged("StatusAlarm");
            }
        }

        public Visibility StatusAlarmVisibility
        {
            get
            {
                // Visible only when connected, past STATE_INITIAL, and holding a non-empty alarm
                // string.
                return (IsConnected && MachineState != MACHINE_STATES.STATE_INITIAL && !string.IsNullOrEmpty(StatusAlarm)).ToVisibility();
            }
        }

        /// <summary>
        /// Holds the alarms and interlocks not shown in StatusAlarm. SetFullInfoAsync clears and
        /// refills it on each call.
        /// </summary>
        private ObservableDictionary<string, string> statusMoreAlarms;
        public ObservableDictionary<string, string> StatusMoreAlarms
        {
            get { return statusMoreAlarms; }
            private set
            {
                if (statusMoreAlarms == value)
                    return;
                statusMoreAlarms = value;
                RaisePropertyChanged("StatusMoreAlarms");
            }
        }

        private string PausedReason
        {
            get
            {
                // Collects the messages of every abort view model and returns empty when there are
                // none. Otherwise the first message's value is wrapped with an optional count. For
                // three messages with first value V, the result is the translated "on", a space, "
                // (V, ", the formatted "{0} more" for 2, and ")".
                var abortMessages = Server.Abort.Aborts.Values.SelectMany(vm => vm.Messages).ToList();
                if (abortMessages.Count() == 0)
                    return string.Empty;
                KeyValuePair<string, string> first = abortMessages[0];
                string reasonStr = " (" + first.Value;
                if (abortMessages.Count > 1)
                {
                    reasonStr += ", " + string.Format(transtext["{0} more"], abortMessages.Count - 1);
                }
                reasonStr += ")";
                reasonStr = transtext["on"] + " " + reasonStr;
                return reasonStr;
            }
        }

        public bool DoorOpen()
        {
            // Matches the translated labels that SetFullInfoAsync adds for whole-door openings.
            // The side-only labels and the Class4 left-door message are not among the keys
            // checked.
            return Interlocks.ContainsKey(transtext["Top door open"]) || Interlocks.ContainsKey(transtext["Front door open"]) || Interlocks.ContainsKey(transtext["Rear door open"]) || Interlocks.ContainsKey(transtext["Left door open"]) || Interlocks.ContainsKey(transtext["Right door open"]);
        }

        private string GetHomingStatusString
        {
            get
            {
                // For example, X and Z homing give a count of 2 and the text transtext["Homing "]
                // followed by "X Z axes". A single axis ends in "axis", and no homing axis gives
                // an empty string.
                int nAxesHoming = (IsXhoming() ? 1 : 0) + (IsYhoming() ? 1 : 0) + (IsZhoming() ? 1 : 0) + (IsRhoming() ? 1 : 0);
                string s = "";
                if (nAxesHoming > 0)
                {
                    s = s + transtext["Homing "] + (IsXhoming() ? "X " : "") + (IsYhoming() ? "Y " : "") + (IsZhoming() ? "Z " : "") + (IsRhoming() ? "R " : "") + ((nAxesHoming == 1) ? "axis" : "axes");
                }
                return s;
            }
        }

        private string GetHomedStatusString
        {
            get
            {
                // Always produces a bracketed list. X and Y homed give "(HOMED X Y )", and no
                // homed axis gives "(HOMED )".
                string s = "(HOMED " + (IsXhomed() ? "X " : "") + (IsYhomed() ? "Y " : "") + (IsZhomed() ? "Z " : "") + (IsRhomed() ? "R " : "") + ")";
                return s;
            }
        }

        /// <summary>
        /// Get the number of start delay seconds remaining
        /// </summary>
        private string PreStartSecondsString
        {
            get
            {
                // Cast to long before subtracting, so elapsed time past the delay gives a negative
                // number instead of an unsigned wrap. With a delay of 10, elapsed 3 gives "7
                // seconds" and elapsed 12 gives an empty string.
                long remaining = (long)Server.SystemSettings.StartDelaySecs - EngravingCurrentTimeSec;
                if (remaining > 0)
                {
                    return remaining + " " + transtext["seconds"];
                }
                return "";
            }
        }

        /// <summary>
        /// Displayed status as text
        /// </summary>
        public string StatusString
        {
            get
            {
                // Disconnection outranks everything. After that, EngravingState picks the branch,
                // and for Idle, Paused and Pausing the MachineState refines the text.
                if (!IsConnected)
                    return transtext["Laser system disconnected"];
                switch (EngravingState)
                {
                    case ENGRAVING_STATE.Idle:
                        switch (MachineState)
                        {
                            case MACHINE_STATES.STATE_IDLE:
                                return transtext["Idle"] + " " + GetHomedStatusString;
                            case MACHINE_STATES.STATE_PAUSED:
                                return transtext["Paused"] + " " + PausedReason + " " + GetHomedStatusString;
                            case MACHINE_STATES.STATE_PAUSING:
                                return transtext["Pausing..."];
                            case MACHINE_STATES.STATE_INITIAL:
                                // Shows the model name once the base model is valid, otherwise the
                                // translated generic system text.
                                return transtext["Connecting to"] + " " + (IsValidModel ? ModelName : transtext["laser system"]) + " ...";
                            case MACHINE_STATES.STATE_HOMING:
                                return GetHomingStatusString + " " + GetHomedStatusString;
                            case MACHINE_STATES.STATE_MANUALMOTIONXY:
                                return transtext["Manual motion XY"];
                            case MACHINE_STATES.STATE_MANUALMOTIONZ:
                                return transtext["Manual motion Z"];
                            case MACHINE_STATES.STATE_ENGRAVING:
                                return transtext["Engraving job"];
                            case MACHINE_STATES.STATE_AUTOFOCUS:
                                return transtext["Autofocus"];
                            case MACHINE_STATES.STATE_QUIT:
                                return transtext["Quit"];
                            case MACHINE_STATES.STATE_JOBESTIMATE:
                                return transtext["Estimating job"];
                            case MACHINE_STATES.STATE_PROCESSJOB:
                                return transtext["Processing job"];
                            case MACHINE_STATES.STATE_JOBCOMPLETE:
                                return transtext["Complete"];
                            case MACHINE_STATES.STATE_ENGRAVE_ERROR:
                                return transtext["Error"];
                            case MACHINE_STATES.STATE_PREENGRAVING:
                                return transtext["Pre-engraving job"];
                            case MACHINE_STATES.STATE_TESTING:
                                return transtext["Testing..."];
                            case MACHINE_STATES.STATE_DISCONNECTED:
                                return transtext["Disconnected..."];
                            default:
                                // Any machine state not listed falls back to the connection type,
                                // naming the XLS system only for VM_XLS.
                                return VMType == VM_TYPE.VM_XLS ? transtext["Connected to XLS system"] :
                                    transtext["Connected to VIP system"];
                        }
                    case ENGRAVING_STATE.Paused:
                    case ENGRAVING_STATE.Pausing:
                        // Pausing and Paused share this branch. Unless the machine is homing,
                        // moving, estimating or pausing, the text is Paused with the abort reason
                        // and the homed axes.
                        switch (MachineState)
                        {
                            case MACHINE_STATES.STATE_HOMING:
                                return GetHomingStatusString + " " + GetHomedStatusString;
                            case MACHINE_STATES.STATE_MANUALMOTIONXY:
                                return transtext["Manual motion XY"];
                            case MACHINE_STATES.STATE_MANUALMOTIONZ:
                                return transtext["Manual motion Z"];
                            case MACHINE_STATES.STATE_JOBESTIMATE:
                                return transtext["Estimating job"];
                            case MACHINE_STATES.STATE_PAUSING:
                                return transtext["Pausing..."] + " " + PausedReason + " " + GetHomedStatusString;
                            default:
                                return transtext["Paused"] + " " + PausedReason + " " + GetHomedStatusString;
                        }
                    case ENGRAVING_STATE.PreEngraving:
                        // PreEngraving appends the remaining start delay, which is empty once the
                        // elapsed time reaches the configured delay.
                        return transtext["Processing job"] + " " + PreStartSecondsString;
                    case ENGRAVING_STATE.Engraving:
                        return transtext["Engraving job"];
                    case ENGRAVING_STATE.Estimating:
                        return transtext["Estimating job"];
                    default:
                        return VMType == VM_TYPE.VM_XLS ? transtext["Connected to XLS system"] :
                            transtext["Connected to VIP system"];
                }
            }
        }
    }
}
