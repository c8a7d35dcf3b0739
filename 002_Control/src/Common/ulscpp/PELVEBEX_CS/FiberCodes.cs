/*
 * Carries two optional integer codes as a Thrift struct that can be read from and written to any
 * TProtocol. Assigning either property raises its flag in __isset, and that flag alone decides
 * whether Write sends the field and whether ToString shows it. Read assigns through the same
 * properties, so fields absent from the input keep their previous values and flags.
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
  /// Thrift FiberCodes class
  /// </summary>
  [Serializable]
  public class FiberCodes : TBase
  {
    /// <summary>
    /// Both codes default to 0, which cannot be told apart from an unassigned code without checking
    /// __isset.
    /// </summary>
    private int _HzCode;
    private int _WaveformCode;

    /// <summary>
    /// Public and writable, so a caller can lower a flag to suppress a field on the next Write
    /// without changing its stored value.
    /// </summary>
    public Isset __isset;

    public int HzCode
    {
      get
      {
        return _HzCode;
      }
      set
      {
        // Raised on every assignment, including assigning 0, so an explicit zero is still sent.
        __isset.HzCode = true;
        _HzCode = value;
      }
    }

    public int WaveformCode
    {
      get
      {
        return _WaveformCode;
      }
      set
      {
        __isset.WaveformCode = true;
        _WaveformCode = value;
      }
    }

    public FiberCodes() {
    }

    /// <summary> FiberCodes class isset structure.</summary>
    [Serializable]
    public struct Isset {
        public bool HzCode;
        public bool WaveformCode;
    }

    /// <summary>FiberCodes read method.</summary>
    /// <param name="iprot"></param>
    public void Read (TProtocol iprot)
    {
      // The matching decrement sits in finally, so the depth stays balanced even when reading
      // fails.
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          // IDs 1 and 2 map to HzCode and WaveformCode; each case also checks the wire type
          // because an ID alone does not guarantee the encoding.
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32) {
                HzCode = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              // Any type other than I32 under ID 2 is skipped, so WaveformCode and its flag stay
              // unchanged.
              if (field.Type == TType.I32) {
                WaveformCode = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Skipping unknown IDs keeps reads working when the sender has fields this class does
            // not know.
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
    /// <summary> FiberCodes Class write method.</summary>
    /// <param name="oprot"></param>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("FiberCodes");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Fields are written in ID order, each only if its flag is raised.
        if (__isset.HzCode) {
          field.Name = "HzCode";
          field.Type = TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(HzCode);
          oprot.WriteFieldEnd();
        }
        if (__isset.WaveformCode) {
          field.Name = "WaveformCode";
          field.Type = TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(WaveformCode);
          oprot.WriteFieldEnd();
        }
        // The stop marker is written even when no field was, since Read loops until it sees Stop.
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
      StringBuilder retValue = new StringBuilder("FiberCodes(");
      // With both codes set to 5 and 2 the result is FiberCodes(HzCode: 5, WaveformCode: 2); with
      // only WaveformCode set the comma is left out.
      bool firstPass = true;
      if (__isset.HzCode) { 
        if (!firstPass) { 
          retValue.Append(", ");
        }
        firstPass = false;
        retValue.Append("HzCode: ");
        retValue.Append(HzCode); 
      }
      if (__isset.WaveformCode) { 
        if (!firstPass) { 
          retValue.Append(", ");
        }
        firstPass = false;
        retValue.Append("WaveformCode: ");
        retValue.Append(WaveformCode); 
      }
      retValue.Append(")");
      return retValue.ToString();
    }

  }
}
