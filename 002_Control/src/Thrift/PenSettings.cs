/*
 * Holds one pen's settings and converts them to and from the Thrift wire format. Each property
 * setter also raises a matching flag in __isset, and those flags decide which fields Write sends
 * and ToString prints. Read walks the incoming field headers until the stop marker and assigns
 * each recognised field through its property, so the flags get set as a side effect. Nested
 * structs are read and written by calling their own Read and Write on the same protocol object.
 */
using System;

using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace PELVEBEX
{
  /// <summary>
  /// Structure that holds the settings for a pen.
  /// </summary>
  [Serializable]
  public class PenSettings : TBase
  {
    /// <summary>
    /// A false, zero or default value in these fields is still written once its flag is set,
    /// because Write checks the flag and not the value; assigning these fields directly bypasses
    /// the flag.
    /// </summary>
    private AirAssistSettings _AirAssist;
    private PenColor _Color;
    private DrillPenSettings _Drill;
    /// <summary>
    /// A hash set, so duplicate ports collapse to one entry and the order of ports in the output is
    /// not fixed.
    /// </summary>
    private THashSet<LaserPort> _EnabledPorts;
    private PenKerfCompensation _KerfCompensation;
    private AutoOrManualPenSettings _AutoOrManual;
    private PenProcess _Process;
    private bool _Pierce;
    private double _PulsesPerInch;
    private int _Repeat;
    private bool _Skip;
    private bool _Enabled;

    /// <summary>
    /// Every setter raises its flag, even when the value is null or the type's default, so setting
    /// a value is never the same as leaving it unset.
    /// </summary>
    public AirAssistSettings AirAssist
    {
      get
      {
        return _AirAssist;
      }
      set
      {
        __isset.AirAssist = true;
        this._AirAssist = value;
      }
    }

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

    public DrillPenSettings Drill
    {
      get
      {
        return _Drill;
      }
      set
      {
        __isset.Drill = true;
        this._Drill = value;
      }
    }

    public THashSet<LaserPort> EnabledPorts
    {
      get
      {
        return _EnabledPorts;
      }
      set
      {
        __isset.EnabledPorts = true;
        this._EnabledPorts = value;
      }
    }

    public PenKerfCompensation KerfCompensation
    {
      get
      {
        return _KerfCompensation;
      }
      set
      {
        __isset.KerfCompensation = true;
        this._KerfCompensation = value;
      }
    }

    public AutoOrManualPenSettings AutoOrManual
    {
      get
      {
        return _AutoOrManual;
      }
      set
      {
        __isset.AutoOrManual = true;
        this._AutoOrManual = value;
      }
    }

    /// <summary>
    /// Determines what kind of job this pen represents: cut, engrave,
    /// raster, etc.
    /// </summary>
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

    public bool Pierce
    {
      get
      {
        return _Pierce;
      }
      set
      {
        __isset.Pierce = true;
        this._Pierce = value;
      }
    }

    /// <summary>
    /// Carried on the wire as a double; this class applies no range check.
    /// </summary>
    public double PulsesPerInch
    {
      get
      {
        return _PulsesPerInch;
      }
      set
      {
        __isset.PulsesPerInch = true;
        this._PulsesPerInch = value;
      }
    }

    /// <summary>
    /// Carried as a 32-bit integer; zero or negative values are accepted and written as they are.
    /// </summary>
    public int Repeat
    {
      get
      {
        return _Repeat;
      }
      set
      {
        __isset.Repeat = true;
        this._Repeat = value;
      }
    }

    public bool Skip
    {
      get
      {
        return _Skip;
      }
      set
      {
        __isset.Skip = true;
        this._Skip = value;
      }
    }

    public bool Enabled
    {
      get
      {
        return _Enabled;
      }
      set
      {
        __isset.Enabled = true;
        this._Enabled = value;
      }
    }


    /// <summary>
    /// This is a public mutable field, so clearing a flag directly hides that field from Write and
    /// ToString while the stored value stays unchanged.
    /// </summary>
    public Isset __isset;
    /// <summary>
    /// There is one flag per field, and all of them start false as struct defaults.
    /// </summary>
    [Serializable]
    public struct Isset

    {
      public bool AirAssist;
      public bool Color;
      public bool Drill;
      public bool EnabledPorts;
      public bool KerfCompensation;
      public bool AutoOrManual;
      public bool Process;
      public bool Pierce;
      public bool PulsesPerInch;
      public bool Repeat;
      public bool Skip;
      public bool Enabled;

    }

    /// <summary>
    /// All flags start false, so writing a new instance before any setter runs produces only the
    /// struct begin, the stop marker and the struct end.
    /// </summary>
    public PenSettings() {
    }

    /// <summary>
    /// Fields absent from the input are left untouched, so reading into a used instance keeps the
    /// earlier values and flags for those fields.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      // Nested Read calls run on the same protocol and add one depth level each; the finally block
      // undoes this level even if reading throws.
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // The stop marker is the only exit from the loop; input that lacks one keeps reading
          // until the protocol fails.
          if (field.Type == TType.Stop) { 
            break;
          }
          // A known ID that arrives with an unexpected wire type is skipped rather than cast, so
          // field 2 sent as a string leaves Color and its flag unchanged.
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.Struct) {
                // Each occurrence creates a new instance, so if the field appears twice, the later
                // value replaces the earlier one.
                AirAssist = new AirAssistSettings();
                AirAssist.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.I32) {
                // The cast does not check the value against the enum, so an unknown number such as
                // 99 is stored as-is.
                Color = (PenColor)iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.Struct) {
                Drill = new DrillPenSettings();
                Drill.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.Set) {
                {
                  // A new set replaces any earlier one. Because it is a hash set, a wire set with
                  // the entries 1, 1, 2 and a count of 3 ends up holding two ports.
                  EnabledPorts = new THashSet<LaserPort>();
                  // The element count in the set header alone bounds the loop; each element is
                  // read as a 32-bit integer and cast to LaserPort.
                  TSet _set366 = iprot.ReadSetBegin();
                  for( int _i367 = 0; _i367 < _set366.Count; ++_i367)
                  {
                    LaserPort _elem368;
                    _elem368 = (LaserPort)iprot.ReadI32();
                    EnabledPorts.Add(_elem368);
                  }
                  iprot.ReadSetEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.Struct) {
                KerfCompensation = new PenKerfCompensation();
                KerfCompensation.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.Struct) {
                AutoOrManual = new AutoOrManualPenSettings();
                AutoOrManual.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 7:
              if (field.Type == TType.I32) {
                Process = (PenProcess)iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 8:
              if (field.Type == TType.Bool) {
                Pierce = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 9:
              if (field.Type == TType.Double) {
                PulsesPerInch = iprot.ReadDouble();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 10:
              if (field.Type == TType.I32) {
                Repeat = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 11:
              if (field.Type == TType.Bool) {
                Skip = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 12:
              if (field.Type == TType.Bool) {
                Enabled = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown field IDs are consumed and discarded, so input that carries extra fields
            // still parses.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          // This runs after every field, including skipped ones, so the protocol stays aligned for
          // the next header.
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
    /// Fields go out in ascending ID order from 1 to 12, and only those that pass their flag check
    /// are written.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("PenSettings");
        oprot.WriteStructBegin(struc);
        // One TField instance is reused for all fields, so each block sets Name, Type and ID
        // before WriteFieldBegin.
        TField field = new TField();
        // Struct and set fields need both a raised flag and a non-null value; a property set to
        // null raises the flag, but the field is silently left out.
        if (AirAssist != null && __isset.AirAssist) {
          field.Name = "AirAssist";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          AirAssist.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Value-type fields need only the flag; the enum is written as its underlying integer.
        if (__isset.Color) {
          field.Name = "Color";
          field.Type = TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32((int)Color);
          oprot.WriteFieldEnd();
        }
        if (Drill != null && __isset.Drill) {
          field.Name = "Drill";
          field.Type = TType.Struct;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          Drill.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (EnabledPorts != null && __isset.EnabledPorts) {
          field.Name = "EnabledPorts";
          field.Type = TType.Set;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          {
            // The header count comes from the set itself, so it always matches the number of I32
            // elements written next.
            oprot.WriteSetBegin(new TSet(TType.I32, EnabledPorts.Count));
            foreach (LaserPort _iter369 in EnabledPorts)
            {
              oprot.WriteI32((int)_iter369);
            }
            oprot.WriteSetEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (KerfCompensation != null && __isset.KerfCompensation) {
          field.Name = "KerfCompensation";
          field.Type = TType.Struct;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          KerfCompensation.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (AutoOrManual != null && __isset.AutoOrManual) {
          field.Name = "AutoOrManual";
          field.Type = TType.Struct;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          AutoOrManual.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (__isset.Process) {
          field.Name = "Process";
          field.Type = TType.I32;
          field.ID = 7;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32((int)Process);
          oprot.WriteFieldEnd();
        }
        if (__isset.Pierce) {
          field.Name = "Pierce";
          field.Type = TType.Bool;
          field.ID = 8;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Pierce);
          oprot.WriteFieldEnd();
        }
        if (__isset.PulsesPerInch) {
          field.Name = "PulsesPerInch";
          field.Type = TType.Double;
          field.ID = 9;
          oprot.WriteFieldBegin(field);
          oprot.WriteDouble(PulsesPerInch);
          oprot.WriteFieldEnd();
        }
        if (__isset.Repeat) {
          field.Name = "Repeat";
          field.Type = TType.I32;
          field.ID = 10;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Repeat);
          oprot.WriteFieldEnd();
        }
        if (__isset.Skip) {
          field.Name = "Skip";
          field.Type = TType.Bool;
          field.ID = 11;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Skip);
          oprot.WriteFieldEnd();
        }
        if (__isset.Enabled) {
          field.Name = "Enabled";
          field.Type = TType.Bool;
          field.ID = 12;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Enabled);
          oprot.WriteFieldEnd();
        }
        // The stop marker is what ends the loop in Read on the receiving side; without it, a
        // reader would treat the following bytes as more fields.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Uses the same inclusion rules as Write, so the text lists exactly the fields that would be
    /// sent.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("PenSettings(");
      // The separator is added before every field except the first printed one. For example, with
      // only Color and Repeat set, the result looks like "PenSettings(Color: Red, Repeat: 2)", and
      // with nothing set it is "PenSettings()".
      bool __first = true;
      if (AirAssist != null && __isset.AirAssist) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("AirAssist: ");
        __sb.Append(AirAssist== null ? "<null>" : AirAssist.ToString());
      }
      if (__isset.Color) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Color: ");
        // Appending the enum as an object uses its ToString, which gives the member name, or the
        // bare number for a value that is not defined.
        __sb.Append(Color);
      }
      if (Drill != null && __isset.Drill) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Drill: ");
        __sb.Append(Drill== null ? "<null>" : Drill.ToString());
      }
      if (EnabledPorts != null && __isset.EnabledPorts) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("EnabledPorts: ");
        __sb.Append(EnabledPorts);
      }
      if (KerfCompensation != null && __isset.KerfCompensation) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("KerfCompensation: ");
        __sb.Append(KerfCompensation== null ? "<null>" : KerfCompensation.ToString());
      }
      if (AutoOrManual != null && __isset.AutoOrManual) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("AutoOrManual: ");
        __sb.Append(AutoOrManual== null ? "<null>" : AutoOrManual.ToString());
      }
      if (__isset.Process) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Process: ");
        __sb.Append(Process);
      }
      if (__isset.Pierce) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Pierce: ");
        __sb.Append(Pierce);
      }
      if (__isset.PulsesPerInch) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("PulsesPerInch: ");
        __sb.Append(PulsesPerInch);
      }
      if (__isset.Repeat) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Repeat: ");
        __sb.Append(Repeat);
      }
      if (__isset.Skip) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Skip: ");
        __sb.Append(Skip);
      }
      if (__isset.Enabled) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Enabled: ");
        __sb.Append(Enabled);
      }
      // The closing parenthesis is appended whether or not any field was printed.
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
