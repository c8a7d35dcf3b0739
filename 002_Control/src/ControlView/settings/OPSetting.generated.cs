/*
 * Holds print settings and a color-and-process pair as Thrift structs, and moves them to and from
 * a Thrift protocol. Every property setter also raises a matching flag in the public __isset
 * struct. Write emits only flagged fields, and reference-typed ones only when they are also
 * non-null. Read assigns through the same setters, so exactly the fields that arrive get flagged.
 * Fields travel keyed by numeric ID, and Read skips any ID or wire type it does not expect. Nested
 * settings objects and collection elements are handled by calling their own Read and Write on the
 * same protocol, which shares its recursion-depth counter with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Thrift.Protocol;
using Thrift.Transport;

namespace PELVEBEX
{
    /// <summary>
    /// Twenty-four optional fields, each a private backing value behind a property that flags it.
    /// No field is required, so an instance with nothing set still writes, as a struct holding only
    /// the stop marker.
    /// </summary>
    [Serializable]
    public class PrintSettings : TBase
    {
        /// <summary>
        /// Keyed by enum; on the wire each key travels as a 32-bit integer and each value as a
        /// nested struct, read and written by the value's own methods.
        /// </summary>
        private Dictionary<AutomaticProcess, AutomaticProcessSettings> _AutomaticProcesses;
        private bool _CenterImage;
        private JobMergePages _MergePages;
        private double _FieldHeightInches;
        private double _FieldWidthInches;
        private double _FixtureHeightInches;
        private double _FixtureRotaryDiameterInches;
        private JobFixture _FixtureType;
        private int _JobId;
        private string _JobName;
        private double _MaterialThicknessInches;
        /// <summary>
        /// Element order is kept in both directions: Read appends elements in wire order and Write
        /// emits them in list order.
        /// </summary>
        private List<PenSettings> _Pens;
        private RasterSettings _Raster;
        private int _RecipeID;
        private int _MaterialID;
        private LaserSystem _ReferenceLaserSystem;
        private int _RotationFactor;
        private int _RotarySteps;
        private int _StepsPerInchX;
        private int _StepsPerInchY;
        private int _StepsPerPixelX;
        private int _StepsPerPixelY;
        private bool _UseZPos;
        private VectorMotionSettings _VectorMotion;

        /// <summary>
        /// Assigning null still sets the flag to true. Write and ToString then leave the field out
        /// anyway, because for reference types they also test for null.
        /// </summary>
        public Dictionary<AutomaticProcess, AutomaticProcessSettings> AutomaticProcesses
        {
            get
            {
                return _AutomaticProcesses;
            }
            set
            {
                __isset.AutomaticProcesses = true;
                this._AutomaticProcesses = value;
            }
        }

        /// <summary>
        /// Value-typed properties like this one have no null state, so the flag alone decides
        /// whether the value is written. An unset bool and a bool set to false both read back as
        /// false but differ in __isset.
        /// </summary>
        public bool CenterImage
        {
            get
            {
                return _CenterImage;
            }
            set
            {
                __isset.CenterImage = true;
                this._CenterImage = value;
            }
        }

        public JobMergePages MergePages
        {
            get
            {
                return _MergePages;
            }
            set
            {
                __isset.MergePages = true;
                this._MergePages = value;
            }
        }

        public double FieldHeightInches
        {
            get
            {
                return _FieldHeightInches;
            }
            set
            {
                __isset.FieldHeightInches = true;
                this._FieldHeightInches = value;
            }
        }

        public double FieldWidthInches
        {
            get
            {
                return _FieldWidthInches;
            }
            set
            {
                __isset.FieldWidthInches = true;
                this._FieldWidthInches = value;
            }
        }

        public double FixtureHeightInches
        {
            get
            {
                return _FixtureHeightInches;
            }
            set
            {
                __isset.FixtureHeightInches = true;
                this._FixtureHeightInches = value;
            }
        }

        public double FixtureRotaryDiameterInches
        {
            get
            {
                return _FixtureRotaryDiameterInches;
            }
            set
            {
                __isset.FixtureRotaryDiameterInches = true;
                this._FixtureRotaryDiameterInches = value;
            }
        }

        public JobFixture FixtureType
        {
            get
            {
                return _FixtureType;
            }
            set
            {
                __isset.FixtureType = true;
                this._FixtureType = value;
            }
        }

        /// <summary>
        /// Zero is a legal id here; only __isset.JobId tells an unset id from an id explicitly set
        /// to 0.
        /// </summary>
        public int JobId
        {
            get
            {
                return _JobId;
            }
            set
            {
                __isset.JobId = true;
                this._JobId = value;
            }
        }

        /// <summary>
        /// Like the other reference properties, this one needs both the flag and a non-null string
        /// before Write emits it.
        /// </summary>
        public string JobName
        {
            get
            {
                return _JobName;
            }
            set
            {
                __isset.JobName = true;
                this._JobName = value;
            }
        }

        public double MaterialThicknessInches
        {
            get
            {
                return _MaterialThicknessInches;
            }
            set
            {
                __isset.MaterialThicknessInches = true;
                this._MaterialThicknessInches = value;
            }
        }

        public List<PenSettings> Pens
        {
            get
            {
                return _Pens;
            }
            set
            {
                __isset.Pens = true;
                this._Pens = value;
            }
        }

        public RasterSettings Raster
        {
            get
            {
                return _Raster;
            }
            set
            {
                __isset.Raster = true;
                this._Raster = value;
            }
        }

        public int RecipeID
        {
            get
            {
                return _RecipeID;
            }
            set
            {
                __isset.RecipeID = true;
                this._RecipeID = value;
            }
        }

        public int MaterialID
        {
            get
            {
                return _MaterialID;
            }
            set
            {
                __isset.MaterialID = true;
                this._MaterialID = value;
            }
        }

        public LaserSystem ReferenceLaserSystem
        {
            get
            {
                return _ReferenceLaserSystem;
            }
            set
            {
                __isset.ReferenceLaserSystem = true;
                this._ReferenceLaserSystem = value;
            }
        }

        public int RotationFactor
        {
            get
            {
                return _RotationFactor;
            }
            set
            {
                __isset.RotationFactor = true;
                this._RotationFactor = value;
            }
        }

        public int RotarySteps
        {
            get
            {
                return _RotarySteps;
            }
            set
            {
                __isset.RotarySteps = true;
                this._RotarySteps = value;
            }
        }

        public int StepsPerInchX
        {
            get
            {
                return _StepsPerInchX;
            }
            set
            {
                __isset.StepsPerInchX = true;
                this._StepsPerInchX = value;
            }
        }

        public int StepsPerInchY
        {
            get
            {
                return _StepsPerInchY;
            }
            set
            {
                __isset.StepsPerInchY = true;
                this._StepsPerInchY = value;
            }
        }

        public int StepsPerPixelX
        {
            get
            {
                return _StepsPerPixelX;
            }
            set
            {
                __isset.StepsPerPixelX = true;
                this._StepsPerPixelX = value;
            }
        }

        public int StepsPerPixelY
        {
            get
            {
                return _StepsPerPixelY;
            }
            set
            {
                __isset.StepsPerPixelY = true;
                this._StepsPerPixelY = value;
            }
        }

        public bool UseZPos
        {
            get
            {
                return _UseZPos;
            }
            set
            {
                __isset.UseZPos = true;
                this._UseZPos = value;
            }
        }

        public VectorMotionSettings VectorMotion
        {
            get
            {
                return _VectorMotion;
            }
            set
            {
                __isset.VectorMotion = true;
                this._VectorMotion = value;
            }
        }


        /// <summary>
        /// This is a public field rather than a property, so callers can clear a single flag in
        /// place, for example obj.__isset.JobId = false. That drops the field from the next Write
        /// and ToString without changing its stored value.
        /// </summary>
        public Isset __isset;
        /// <summary>
        /// One flag per property. Each setter sets its flag to true, and nothing in this file sets
        /// one back to false. Because this is a value type, copying __isset out of an instance
        /// gives a snapshot that does not follow later assignments.
        /// </summary>
        [Serializable]
        public struct Isset
        {
            public bool AutomaticProcesses;
            public bool CenterImage;
            public bool MergePages;
            public bool FieldHeightInches;
            public bool FieldWidthInches;
            public bool FixtureHeightInches;
            public bool FixtureRotaryDiameterInches;
            public bool FixtureType;
            public bool JobId;
            public bool JobName;
            public bool MaterialThicknessInches;
            public bool Pens;
            public bool Raster;
            public bool RecipeID;
            public bool MaterialID;
            public bool ReferenceLaserSystem;
            public bool RotationFactor;
            public bool RotarySteps;
            public bool StepsPerInchX;
            public bool StepsPerInchY;
            public bool StepsPerPixelX;
            public bool StepsPerPixelY;
            public bool UseZPos;
            public bool VectorMotion;
        }

        /// <summary>
        /// Leaves every field at its type's default and every flag false, so Write on a fresh
        /// instance emits only the struct header, the stop marker and the footer.
        /// </summary>
        public PrintSettings()
        {
        }

        /// <summary>
        /// Fills this instance from the next struct on iprot, one field at a time until the stop
        /// marker. Fields absent from the input are left as they were, so reading into a reused
        /// instance mixes old and new values. Each field that does arrive replaces its previous
        /// value and sets its flag through the property setter.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            // Paired with the decrement in the finally block, so the protocol's depth counter
            // stays balanced even when a read throws. Nested Read calls on sub-structs raise the
            // same counter.
            iprot.IncrementRecursionDepth();
            try
            {
                TField field;
                iprot.ReadStructBegin();
                while (true)
                {
                    // Each pass reads one field header. The Stop type, written by WriteFieldStop
                    // at the end of Write, ends the loop.
                    field = iprot.ReadFieldBegin();
                    if (field.Type == TType.Stop)
                    {   
                        break;
                    }
                    // Dispatch uses the numeric ID only; the field name plays no part. IDs with no
                    // case, such as 6 or anything above 25, fall to default and are skipped whole.
                    switch (field.ID)
                    {
                        case 1:
                            // A known ID arriving with a different wire type is also skipped. The
                            // property and its flag stay untouched rather than the read failing.
                            if (field.Type == TType.Map)
                            {
                                {
                                    // A fresh dictionary replaces any earlier one, so if field 1
                                    // occurs twice in the input only the second map's entries
                                    // remain.
                                    AutomaticProcesses = new Dictionary<AutomaticProcess, AutomaticProcessSettings>();
                                    TMap _map0 = iprot.ReadMapBegin();
                                    // The loop runs as many times as the count in the map header.
                                    // An empty map leaves an empty but flagged dictionary.
                                    for( int _i1 = 0; _i1 < _map0.Count; ++_i1)
                                    {
                                        AutomaticProcess _key2;
                                        AutomaticProcessSettings _val3;
                                        // The cast accepts any integer, including values that
                                        // match no AutomaticProcess member; nothing here checks
                                        // the range.
                                        _key2 = (AutomaticProcess)iprot.ReadI32();
                                        _val3 = new AutomaticProcessSettings();
                                        _val3.Read(iprot);
                                        // Uses indexer assignment rather than Add, so a key
                                        // repeated within one map keeps its last value instead of
                                        // throwing.
                                        AutomaticProcesses[_key2] = _val3;
                                    }
                                    iprot.ReadMapEnd();
                                }
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.Bool)
                            {
                                CenterImage = iprot.ReadBool();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 3:
                            if (field.Type == TType.I32)
                            {
                                // The enum travels as its underlying integer and is cast back
                                // without a range check, the same as the map keys above.
                                MergePages = (JobMergePages)iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 4:
                            if (field.Type == TType.Double)
                            {
                                FieldHeightInches = iprot.ReadDouble();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 5:
                            if (field.Type == TType.Double)
                            {
                                FieldWidthInches = iprot.ReadDouble();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 7:
                            if (field.Type == TType.Double)
                            {
                                FixtureHeightInches = iprot.ReadDouble();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 8:
                            if (field.Type == TType.Double)
                            {
                                FixtureRotaryDiameterInches = iprot.ReadDouble();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 9:
                            if (field.Type == TType.I32)
                            {
                                FixtureType = (JobFixture)iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 10:
                            if (field.Type == TType.I32)
                            {
                                JobId = iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 11:
                            if (field.Type == TType.String)
                            {
                                JobName = iprot.ReadString();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 12:
                            if (field.Type == TType.Double)
                            {
                                MaterialThicknessInches = iprot.ReadDouble();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 13:
                            if (field.Type == TType.List)
                            {
                                {
                                    // A new list each time, so elements of a repeated field 13
                                    // replace, rather than extend, the earlier ones.
                                    Pens = new List<PenSettings>();
                                    TList _list4 = iprot.ReadListBegin();
                                    for( int _i5 = 0; _i5 < _list4.Count; ++_i5)
                                    {
                                        PenSettings _elem6;
                                        _elem6 = new PenSettings();
                                        // Each element consumes its whole nested struct from the
                                        // same protocol before the loop advances, which keeps the
                                        // next element's bytes aligned.
                                        _elem6.Read(iprot);
                                        Pens.Add(_elem6);
                                    }
                                    iprot.ReadListEnd();
                                }
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 14:
                            if (field.Type == TType.Struct)
                            {
                                // The new object is assigned, and so flagged, before its contents
                                // are read. If the nested read throws, Raster is left partly
                                // filled but still flagged.
                                Raster = new RasterSettings();
                                Raster.Read(iprot);
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 15:
                            if (field.Type == TType.I32)
                            {
                                RecipeID = iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 16:
                            if (field.Type == TType.I32)
                            {
                                MaterialID = iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 17:
                            if (field.Type == TType.Struct)
                            {
                                // Same pattern as Raster: a fresh instance, so nothing from an
                                // earlier ReferenceLaserSystem carries over into this read.
                                ReferenceLaserSystem = new LaserSystem();
                                ReferenceLaserSystem.Read(iprot);
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 18:
                            if (field.Type == TType.I32)
                            {
                                RotationFactor = iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 19:
                            if (field.Type == TType.I32)
                            {
                                RotarySteps = iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 20:
                            if (field.Type == TType.I32)
                            {
                                StepsPerInchX = iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 21:
                            if (field.Type == TType.I32)
                            {
                                StepsPerInchY = iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 22:
                            if (field.Type == TType.I32)
                            {
                                StepsPerPixelX = iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 23:
                            if (field.Type == TType.I32)
                            {
                                StepsPerPixelY = iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 24:
                            if (field.Type == TType.Bool)
                            {
                                UseZPos = iprot.ReadBool();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 25:
                            if (field.Type == TType.Struct)
                            {
                                // Same create-then-read pattern as the other nested structs;
                                // VectorMotion is flagged before its own Read runs.
                                VectorMotion = new VectorMotionSettings();
                                VectorMotion.Read(iprot);
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        default: 
                            // Unknown IDs are consumed in full, including any nested structs or
                            // collections, so the stream stays positioned at the next field
                            // header.
                            TProtocolUtil.Skip(iprot, field.Type);
                            break;
                    }
                    // Runs after every field, whether it was read or skipped, to close the
                    // ReadFieldBegin at the top of the loop.
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            }
            finally
            {
                iprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Writes this instance as one struct: a header, then each flagged field in ascending ID
        /// order, then a stop marker and a footer. Nothing is written for unflagged fields, so a
        /// reader keeps its own values for them.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            // Balanced by the decrement in finally, so nested Write calls on sub-structs and list
            // elements share a counter that is restored even when a write throws.
            oprot.IncrementRecursionDepth();
            try
            {
                TStruct struc = new TStruct("PrintSettings");
                oprot.WriteStructBegin(struc);
                // One TField is reused for every field. Each block overwrites Name, Type and ID
                // before WriteFieldBegin, so any new block must set all three.
                TField field = new TField();
                // Reference-typed fields need both a non-null value and the flag; the value-typed
                // fields below need only the flag.
                if (AutomaticProcesses != null && __isset.AutomaticProcesses)
                {
                    field.Name = "AutomaticProcesses";
                    field.Type = TType.Map;
                    field.ID = 1;
                    oprot.WriteFieldBegin(field);
                    {
                        // The entry count in the header comes from Count before the loop starts.
                        // Changing the dictionary while the loop runs makes its enumerator throw.
                        oprot.WriteMapBegin(new TMap(TType.I32, TType.Struct, AutomaticProcesses.Count));
                        // Entries go out in the dictionary's enumeration order. That order means
                        // nothing to Read, which stores entries by key.
                        foreach (AutomaticProcess _iter7 in AutomaticProcesses.Keys)
                        {
                            oprot.WriteI32((int)_iter7);
                            // Each value writes its own nested struct, so every value in the
                            // dictionary must be non-null for this call to succeed.
                            AutomaticProcesses[_iter7].Write(oprot);
                        }
                        oprot.WriteMapEnd();
                    }
                    oprot.WriteFieldEnd();
                }
                if (__isset.CenterImage)
                {
                    field.Name = "CenterImage";
                    field.Type = TType.Bool;
                    field.ID = 2;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteBool(CenterImage);
                    oprot.WriteFieldEnd();
                }
                if (__isset.MergePages)
                {
                    field.Name = "MergePages";
                    field.Type = TType.I32;
                    field.ID = 3;
                    oprot.WriteFieldBegin(field);
                    // The enum goes out as its underlying integer, which Read casts straight back
                    // to JobMergePages.
                    oprot.WriteI32((int)MergePages);
                    oprot.WriteFieldEnd();
                }
                if (__isset.FieldHeightInches)
                {
                    field.Name = "FieldHeightInches";
                    field.Type = TType.Double;
                    field.ID = 4;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteDouble(FieldHeightInches);
                    oprot.WriteFieldEnd();
                }
                if (__isset.FieldWidthInches)
                {
                    field.Name = "FieldWidthInches";
                    field.Type = TType.Double;
                    field.ID = 5;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteDouble(FieldWidthInches);
                    oprot.WriteFieldEnd();
                }
                if (__isset.FixtureHeightInches)
                {
                    field.Name = "FixtureHeightInches";
                    field.Type = TType.Double;
                    // ID 7 follows 5 with no field 6 written. This matches Read, which has no case
                    // for 6.
                    field.ID = 7;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteDouble(FixtureHeightInches);
                    oprot.WriteFieldEnd();
                }
                if (__isset.FixtureRotaryDiameterInches)
                {
                    field.Name = "FixtureRotaryDiameterInches";
                    field.Type = TType.Double;
                    field.ID = 8;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteDouble(FixtureRotaryDiameterInches);
                    oprot.WriteFieldEnd();
                }
                if (__isset.FixtureType)
                {
                    field.Name = "FixtureType";
                    field.Type = TType.I32;
                    field.ID = 9;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32((int)FixtureType);
                    oprot.WriteFieldEnd();
                }
                if (__isset.JobId)
                {
                    field.Name = "JobId";
                    field.Type = TType.I32;
                    field.ID = 10;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32(JobId);
                    oprot.WriteFieldEnd();
                }
                if (JobName != null && __isset.JobName)
                {
                    field.Name = "JobName";
                    field.Type = TType.String;
                    field.ID = 11;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteString(JobName);
                    oprot.WriteFieldEnd();
                }
                if (__isset.MaterialThicknessInches)
                {
                    field.Name = "MaterialThicknessInches";
                    field.Type = TType.Double;
                    field.ID = 12;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteDouble(MaterialThicknessInches);
                    oprot.WriteFieldEnd();
                }
                if (Pens != null && __isset.Pens)
                {
                    field.Name = "Pens";
                    field.Type = TType.List;
                    field.ID = 13;
                    oprot.WriteFieldBegin(field);
                    {
                        // The header carries the element type and count, so a reader that does not
                        // know PenSettings can still skip the whole list. Every element must be
                        // non-null, since Write is called on each.
                        oprot.WriteListBegin(new TList(TType.Struct, Pens.Count));
                        foreach (PenSettings _iter8 in Pens)
                        {
                            _iter8.Write(oprot);
                        }
                        oprot.WriteListEnd();
                    }
                    oprot.WriteFieldEnd();
                }
                if (Raster != null && __isset.Raster)
                {
                    field.Name = "Raster";
                    field.Type = TType.Struct;
                    field.ID = 14;
                    oprot.WriteFieldBegin(field);
                    // The nested struct is written inline between this field's begin and end
                    // markers, using the same protocol and depth counter.
                    Raster.Write(oprot);
                    oprot.WriteFieldEnd();
                }
                if (__isset.RecipeID)
                {
                    field.Name = "RecipeID";
                    field.Type = TType.I32;
                    field.ID = 15;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32(RecipeID);
                    oprot.WriteFieldEnd();
                }
                if (__isset.MaterialID)
                {
                    field.Name = "MaterialID";
                    field.Type = TType.I32;
                    field.ID = 16;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32(MaterialID);
                    oprot.WriteFieldEnd();
                }
                if (ReferenceLaserSystem != null && __isset.ReferenceLaserSystem)
                {
                    field.Name = "ReferenceLaserSystem";
                    field.Type = TType.Struct;
                    field.ID = 17;
                    oprot.WriteFieldBegin(field);
                    ReferenceLaserSystem.Write(oprot);
                    oprot.WriteFieldEnd();
                }
                if (__isset.RotationFactor)
                {
                    field.Name = "RotationFactor";
                    field.Type = TType.I32;
                    field.ID = 18;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32(RotationFactor);
                    oprot.WriteFieldEnd();
                }
                if (__isset.RotarySteps)
                {
                    field.Name = "RotarySteps";
                    field.Type = TType.I32;
                    field.ID = 19;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32(RotarySteps);
                    oprot.WriteFieldEnd();
                }
                if (__isset.StepsPerInchX)
                {
                    field.Name = "StepsPerInchX";
                    field.Type = TType.I32;
                    field.ID = 20;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32(StepsPerInchX);
                    oprot.WriteFieldEnd();
                }
                if (__isset.StepsPerInchY)
                {
                    field.Name = "StepsPerInchY";
                    field.Type = TType.I32;
                    field.ID = 21;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32(StepsPerInchY);
                    oprot.WriteFieldEnd();
                }
                if (__isset.StepsPerPixelX)
                {
                    field.Name = "StepsPerPixelX";
                    field.Type = TType.I32;
                    field.ID = 22;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32(StepsPerPixelX);
                    oprot.WriteFieldEnd();
                }
                if (__isset.StepsPerPixelY)
                {
                    field.Name = "StepsPerPixelY";
                    field.Type = TType.I32;
                    field.ID = 23;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32(StepsPerPixelY);
                    oprot.WriteFieldEnd();
                }
                if (__isset.UseZPos)
                {
                    field.Name = "UseZPos";
                    field.Type = TType.Bool;
                    field.ID = 24;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteBool(UseZPos);
                    oprot.WriteFieldEnd();
                }
                if (VectorMotion != null && __isset.VectorMotion)
                {
                    field.Name = "VectorMotion";
                    field.Type = TType.Struct;
                    field.ID = 25;
                    oprot.WriteFieldBegin(field);
                    VectorMotion.Write(oprot);
                    oprot.WriteFieldEnd();
                }
                // The stop marker is what ends the loop in Read. Without it, a reader would take
                // whatever bytes follow as another field header.
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            }
            finally
            {
                oprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Builds one line of text listing only flagged members, and for reference fields only
        /// non-null ones, in ID order. For example, an instance with only JobId = 5 and UseZPos =
        /// true gives PrintSettings(JobId: 5, UseZPos: True). With nothing set, it gives
        /// PrintSettings().
        /// </summary>
        public override string ToString()
        {
            StringBuilder __sb = new StringBuilder("PrintSettings(");
            // __first suppresses the separator before the first printed field. Each block checks
            // it before appending ", " and then clears it.
            bool __first = true;
            if (AutomaticProcesses != null && __isset.AutomaticProcesses)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("AutomaticProcesses: ");
                // The dictionary object itself is appended, so the text is whatever its ToString
                // returns rather than a listing of its entries. Pens below behaves the same way.
                __sb.Append(AutomaticProcesses);
            }
            if (__isset.CenterImage)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("CenterImage: ");
                __sb.Append(CenterImage);
            }
            if (__isset.MergePages)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("MergePages: ");
                __sb.Append(MergePages);
            }
            if (__isset.FieldHeightInches)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("FieldHeightInches: ");
                // Doubles are formatted with the current culture, so the decimal separator in this
                // text can differ between machines.
                __sb.Append(FieldHeightInches);
            }
            if (__isset.FieldWidthInches)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("FieldWidthInches: ");
                __sb.Append(FieldWidthInches);
            }
            if (__isset.FixtureHeightInches)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("FixtureHeightInches: ");
                __sb.Append(FixtureHeightInches);
            }
            if (__isset.FixtureRotaryDiameterInches)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("FixtureRotaryDiameterInches: ");
                __sb.Append(FixtureRotaryDiameterInches);
            }
            if (__isset.FixtureType)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("FixtureType: ");
                __sb.Append(FixtureType);
            }
            if (__isset.JobId)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("JobId: ");
                __sb.Append(JobId);
            }
            if (JobName != null && __isset.JobName)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("JobName: ");
                __sb.Append(JobName);
            }
            if (__isset.MaterialThicknessInches)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("MaterialThicknessInches: ");
                __sb.Append(MaterialThicknessInches);
            }
            if (Pens != null && __isset.Pens)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("Pens: ");
                __sb.Append(Pens);
            }
            if (Raster != null && __isset.Raster)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("Raster: ");
                // Nested settings contribute their own ToString text inline at this point.
                __sb.Append(Raster== null ? "<null>" : Raster.ToString());
            }
            if (__isset.RecipeID)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("RecipeID: ");
                __sb.Append(RecipeID);
            }
            if (__isset.MaterialID)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("MaterialID: ");
                __sb.Append(MaterialID);
            }
            if (ReferenceLaserSystem != null && __isset.ReferenceLaserSystem)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("ReferenceLaserSystem: ");
                __sb.Append(ReferenceLaserSystem== null ? "<null>" : ReferenceLaserSystem.ToString());
            }
            if (__isset.RotationFactor)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("RotationFactor: ");
                __sb.Append(RotationFactor);
            }
            if (__isset.RotarySteps)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("RotarySteps: ");
                __sb.Append(RotarySteps);
            }
            if (__isset.StepsPerInchX)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("StepsPerInchX: ");
                __sb.Append(StepsPerInchX);
            }
            if (__isset.StepsPerInchY)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("StepsPerInchY: ");
                __sb.Append(StepsPerInchY);
            }
            if (__isset.StepsPerPixelX)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("StepsPerPixelX: ");
                __sb.Append(StepsPerPixelX);
            }
            if (__isset.StepsPerPixelY)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("StepsPerPixelY: ");
                __sb.Append(StepsPerPixelY);
            }
            if (__isset.UseZPos)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("UseZPos: ");
                __sb.Append(UseZPos);
            }
            if (VectorMotion != null && __isset.VectorMotion)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("VectorMotion: ");
                __sb.Append(VectorMotion== null ? "<null>" : VectorMotion.ToString());
            }
            __sb.Append(")");
            return __sb.ToString();
        }

    }


    /// <summary>
    /// Pairs a pen color with a pen process. Both are optional enums sent as 32-bit integers under
    /// IDs 1 and 2, with the same flag, skip and ordering rules as PrintSettings.
    /// </summary>
    [Serializable]
    public class ProcessColor : TBase
    {
        private PenColor _Color;
        private PenProcess _Process;

        public PenColor Color
        {
            get
            {
                return _Color;
            }
            set
            {
                __isset.Color = true;
                this._Color = value;
            }
        }

        public PenProcess Process
        {
            get
            {
                return _Process;
            }
            set
            {
                __isset.Process = true;
                this._Process = value;
            }
        }


        /// <summary>
        /// Public like PrintSettings.__isset, so clearing Color or Process here drops that value
        /// from Write and ToString while keeping it stored.
        /// </summary>
        public Isset __isset;
        [Serializable]
        public struct Isset
        {
            public bool Color;
            public bool Process;
        }

        /// <summary>
        /// No flags are set, so Write on a fresh instance emits an empty struct and ToString
        /// returns ProcessColor().
        /// </summary>
        public ProcessColor()
        {
        }

        /// <summary>
        /// Reads until the stop marker. Only ID 1 and ID 2 with type I32 are taken; anything else
        /// is skipped whole. Fields absent from the input keep their earlier values and flags.
        /// </summary>
        public void Read(TProtocol iprot)
        {
            // Kept balanced by the finally block even if the read throws, in the same way as in
            // PrintSettings.
            iprot.IncrementRecursionDepth();
            try
            {
                TField field;
                iprot.ReadStructBegin();
                while (true)
                {
                    field = iprot.ReadFieldBegin();
                    if (field.Type == TType.Stop)
                    {   
                        break;
                    }
                    switch (field.ID)
                    {
                        case 1:
                            if (field.Type == TType.I32)
                            {
                                // Any integer is accepted by the cast, even one that matches no
                                // PenColor member.
                                Color = (PenColor)iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        case 2:
                            if (field.Type == TType.I32)
                            {
                                Process = (PenProcess)iprot.ReadI32();
                            }
                            else { 
                                TProtocolUtil.Skip(iprot, field.Type);
                            }
                            break;
                        default: 
                            TProtocolUtil.Skip(iprot, field.Type);
                            break;
                    }
                    // Closes every field, whether read or skipped, to pair with the ReadFieldBegin
                    // above.
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            }
            finally
            {
                iprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Writes Color, then Process, each only if flagged. Both are value types, so there is no
        /// null test: an unset field is left out, while a field explicitly set to its default value
        /// is still written.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                TStruct struc = new TStruct("ProcessColor");
                oprot.WriteStructBegin(struc);
                TField field = new TField();
                if (__isset.Color)
                {
                    field.Name = "Color";
                    field.Type = TType.I32;
                    field.ID = 1;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32((int)Color);
                    oprot.WriteFieldEnd();
                }
                if (__isset.Process)
                {
                    field.Name = "Process";
                    field.Type = TType.I32;
                    field.ID = 2;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32((int)Process);
                    oprot.WriteFieldEnd();
                }
                // Ends the struct so the loop in Read stops here and does not run on into the next
                // data.
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            }
            finally
            {
                oprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Lists whichever of the two enums are flagged, in ID order, separated by a comma. With
        /// both set, the result looks like ProcessColor(Color: name, Process: name); with neither
        /// set, it is ProcessColor().
        /// </summary>
        public override string ToString()
        {
            StringBuilder __sb = new StringBuilder("ProcessColor(");
            bool __first = true;
            if (__isset.Color)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("Color: ");
                __sb.Append(Color);
            }
            if (__isset.Process)
            {
                if(!__first) { __sb.Append(", "); }
                __first = false;
                __sb.Append("Process: ");
                __sb.Append(Process);
            }
            __sb.Append(")");
            return __sb.ToString();
        }

    }

}
