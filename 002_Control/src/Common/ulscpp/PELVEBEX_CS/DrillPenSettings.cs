/*
 * Holds two optional settings, an integer pulse count and a double fraction, as a Thrift struct
 * that can be read from and written to any TProtocol. Each property setter also raises the
 * matching flag in __isset, and Write and ToString emit only fields whose flag is raised, so a
 * field never assigned is left out rather than sent as zero. Read fills the fields through those
 * same setters, so after a read the flags record which fields the incoming data carried.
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
  /// Thrift DrillPenSettings class
  /// </summary>
  [Serializable]
  public class DrillPenSettings : TBase
  {
    /// <summary>
    /// Reading a property never checks __isset, so a stored 0 or 0.0 looks the same as a value
    /// never set; only the flags tell them apart.
    /// </summary>
    private int _DrillPulses;
    private double _DutyCycleFraction;

    /// <summary>
    /// Public mutable struct: clearing a flag directly, such as __isset.DrillPulses = false, drops
    /// that field from Write and ToString while its last value stays in the backing field.
    /// </summary>
    public Isset __isset;

    public int DrillPulses
    {
      get
      {
        return _DrillPulses;
      }
      set
      {
        // The flag is raised even when the value equals the default, so assigning 0 still causes
        // field 1 to be written.
        __isset.DrillPulses = true;
        _DrillPulses = value;
      }
    }

    public double DutyCycleFraction
    {
      get
      {
        return _DutyCycleFraction;
      }
      set
      {
        __isset.DutyCycleFraction = true;
        _DutyCycleFraction = value;
      }
    }

    public DrillPenSettings() {
    }

    /// <summary> DrillPenSettings class isset structure.</summary>
    [Serializable]
    public struct Isset {
        public bool DrillPulses;
        public bool DutyCycleFraction;
    }

    /// <summary>DrillPenSettings read method.</summary>
    /// <param name="iprot"></param>
    public void Read (TProtocol iprot)
    {
      // Paired with the decrement in finally so the depth count stays balanced even when a read
      // throws partway through.
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          // Fields may arrive in any order, each tagged with an ID and a wire type; the Stop
          // marker ends the struct.
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              // A field with ID 1 but a type other than I32 is skipped, leaving DrillPulses and
              // its flag as they were before the read.
              if (field.Type == TType.I32) {
                DrillPulses = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Double) {
                DutyCycleFraction = iprot.ReadDouble();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown IDs are skipped, so data carrying extra fields from a wider schema still
            // reads.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }
    /// <summary> DrillPenSettings Class write method.</summary>
    /// <param name="oprot"></param>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("DrillPenSettings");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // With neither flag raised the output is an empty struct holding only the stop marker.
        if (__isset.DrillPulses) {
          field.Name = "DrillPulses";
          field.Type = TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(DrillPulses);
          oprot.WriteFieldEnd();
        }
        if (__isset.DutyCycleFraction) {
          field.Name = "DutyCycleFraction";
          field.Type = TType.Double;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteDouble(DutyCycleFraction);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }
    /// <summary>
    /// Override the ToString method.
    /// </summary>
    /// <returns></returns>
    public override string ToString() {
      StringBuilder retValue = new StringBuilder("DrillPenSettings(");
      // Adds a separator only before the second field written; with only DrillPulses set to 3 the
      // result is DrillPenSettings(DrillPulses: 3), and with nothing set it is DrillPenSettings().
      bool firstPass = true;
      if (__isset.DrillPulses) { 
        if (!firstPass) { 
          retValue.Append(", ");
        }
        firstPass = false;
        retValue.Append("DrillPulses: ");
        retValue.Append(DrillPulses); 
      }
      if (__isset.DutyCycleFraction) { 
        if (!firstPass) { 
          retValue.Append(", ");
        }
        firstPass = false;
        retValue.Append("DutyCycleFraction: ");
        retValue.Append(DutyCycleFraction); 
      }
      retValue.Append(")");
      return retValue.ToString();
    }

  }
}
