/**
 * The Thrift structs of the database service (PELVEBEX IDL) that the generated code passes along but whose
 * sources are missing. Nothing in the suite reads or sets their fields, and the IDL is not here, so they declare
 * none: Read skips every field it is sent, as generated code does with fields it does not know.
 */
using System;
using Thrift.Protocol;

namespace PELVEBEX
{
  [Serializable]
  public partial class AirAssistSettings : TBase
  {
    /// <summary>
    /// Declares no fields, so a new instance holds nothing and writing it always sends an empty
    /// struct.
    /// </summary>
    public AirAssistSettings() {
    }

    public void Read (TProtocol iprot)
    {
      // Counts one more level of nesting on the protocol. The Thrift library throws once the count
      // passes the protocol's recursion limit, which bounds how deeply nested input can go.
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
          // Skip reads and discards a value of the given type, including nested structs and
          // containers, so the next ReadFieldBegin starts at the following field header.
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        // Runs even when reading throws, so the protocol's depth count returns to its value before
        // this call.
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AirAssistSettings");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "AirAssistSettings()";
    }
  }

  [Serializable]
  public partial class AutoOrManualPenSettings : TBase
  {
    public AutoOrManualPenSettings() {
    }

    /// <summary>
    /// Consumes one whole struct from the stream and keeps none of it. For input with an i32 field
    /// and a string field, the loop skips both and stops on the third header.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // A Stop header ends the struct; without this test the loop would read on past the
          // struct's end.
          if (field.Type == TType.Stop) {
            break;
          }
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("AutoOrManualPenSettings");
        oprot.WriteStructBegin(struc);
        // The stop marker is the struct's only content, so a reader of this type finds it at once
        // and runs its loop zero times.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "AutoOrManualPenSettings()";
    }
  }

  [Serializable]
  public partial class AutomaticProcessSettings : TBase
  {
    public AutomaticProcessSettings() {
    }

    public void Read (TProtocol iprot)
    {
      // The matching decrement sits in the finally block, so the depth stays balanced whether
      // reading succeeds or throws.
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
          TProtocolUtil.Skip(iprot, field.Type);
          // Closes each skipped field, keeping every ReadFieldBegin paired with an end call as the
          // protocol expects.
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        // The name is handed only to WriteStructBegin; what that writes depends on the protocol in
        // use.
        TStruct struc = new TStruct("AutomaticProcessSettings");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "AutomaticProcessSettings()";
    }
  }

  [Serializable]
  public partial class Category : TBase
  {
    /// <summary>
    /// Nothing to initialise, since the class has no fields for Read to fill.
    /// </summary>
    public Category() {
    }

    public void Read (TProtocol iprot)
    {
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
          // Every field is skipped whatever its id or type, so data sent for a Category is read
          // past and dropped.
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("Category");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      // Always the bare type name, as there are no fields to show.
      return "Category()";
    }
  }

  [Serializable]
  public partial class CategoryMeta : TBase
  {
    public CategoryMeta() {
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        // Holds the header just read; its Type drives both the end test and how much Skip
        // consumes.
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // If the other side sends an empty struct, the first header is Stop and the method
          // returns having read only the struct's framing.
          if (field.Type == TType.Stop) {
            break;
          }
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      // Paired with the decrement in finally, so a write that throws midway leaves the depth as it
      // was.
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("CategoryMeta");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "CategoryMeta()";
    }
  }

  [Serializable]
  public partial class CutPoint : TBase
  {
    public CutPoint() {
    }

    public void Read (TProtocol iprot)
    {
      // Raises the protocol's nesting count for the length of this read; the finally block lowers
      // it again.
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
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        // Reads the struct's close after the Stop header, so the caller resumes at whatever
        // follows in the stream.
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("CutPoint");
        oprot.WriteStructBegin(struc);
        // Writes the end-of-fields marker, the only thing between the struct's begin and end.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "CutPoint()";
    }
  }

  [Serializable]
  public partial class FiberMaterialSettings : TBase
  {
    public FiberMaterialSettings() {
    }

    /// <summary>
    /// Leaves the object as it was, because no branch stores any value it reads.
    /// </summary>
    public void Read (TProtocol iprot)
    {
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
          // A field of a container type, such as a list of structs, is consumed in full here as
          // well.
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        // Restores the depth on every path out of the method.
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("FiberMaterialSettings");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "FiberMaterialSettings()";
    }
  }

  [Serializable]
  public partial class JobConstraints : TBase
  {
    public JobConstraints() {
    }

    /// <summary>
    /// The calls come in a fixed order: struct begin, then field headers until Stop, then struct
    /// end. The stream stays aligned for the caller only if every struct is read through to its
    /// end.
    /// </summary>
    public void Read (TProtocol iprot)
    {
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
          TProtocolUtil.Skip(iprot, field.Type);
          // Each field is closed before the next header is read.
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("JobConstraints");
        oprot.WriteStructBegin(struc);
        // With no fields to write, the stop marker follows the struct begin directly.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "JobConstraints()";
    }
  }

  [Serializable]
  public partial class Laser : TBase
  {
    public Laser() {
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // With three fields in the input, the loop skips three times; the fourth header is Stop
          // and breaks out.
          if (field.Type == TType.Stop) {
            break;
          }
          TProtocolUtil.Skip(iprot, field.Type);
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
    /// Always writes the same empty struct, whatever was read into this instance.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("Laser");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      // Shows no contents, because the instance holds none.
      return "Laser()";
    }
  }

  [Serializable]
  public partial class LaserSystem : TBase
  {
    public LaserSystem() {
    }

    public void Read (TProtocol iprot)
    {
      // Entered before any bytes are read, so a failing ReadStructBegin is still matched by the
      // decrement.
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
          // The field id is never looked at; only the type is needed to know how much to consume.
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("LaserSystem");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        // Undoes the increment made at the start of Write, on success or failure.
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "LaserSystem()";
    }
  }

  [Serializable]
  public partial class MarkPoint : TBase
  {
    public MarkPoint() {
    }

    public void Read (TProtocol iprot)
    {
      // Counts this struct as one nesting level for the whole time its fields are being skipped.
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
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        // Reached only after the Stop header has broken the loop.
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("MarkPoint");
        oprot.WriteStructBegin(struc);
        // A reader of this output ends its field loop at once, so a round trip through Write and
        // Read changes nothing.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "MarkPoint()";
    }
  }

  [Serializable]
  public partial class MasterListEntry : TBase
  {
    public MasterListEntry() {
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          // The loop's only exit is a Stop header; a stream that ends first makes the protocol
          // throw, and finally still runs.
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) {
            break;
          }
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        // Sends an empty MasterListEntry: struct begin, stop marker and struct end, in that order.
        TStruct struc = new TStruct("MasterListEntry");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "MasterListEntry()";
    }
  }

  [Serializable]
  public partial class Material : TBase
  {
    public Material() {
    }

    /// <summary>
    /// Reads and discards one struct, leaving the protocol positioned just after it.
    /// </summary>
    public void Read (TProtocol iprot)
    {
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
          // Skipping keeps the stream in step even though no field is stored.
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("Material");
        oprot.WriteStructBegin(struc);
        // Without the stop marker, a reader would take whatever follows as this struct's next
        // field header.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "Material()";
    }
  }

  [Serializable]
  public partial class MaterialDefaults : TBase
  {
    public MaterialDefaults() {
    }

    /// <summary>
    /// Read and Write here are independent: what is read is never stored for a later write.
    /// </summary>
    public void Read (TProtocol iprot)
    {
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
          // A nested struct inside a field is passed over by the same Skip call.
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("MaterialDefaults");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Constant text, since the class has no fields to show.
    /// </summary>
    public override string ToString() {
      return "MaterialDefaults()";
    }
  }

  [Serializable]
  public partial class PenKerfCompensation : TBase
  {
    public PenKerfCompensation() {
    }

    /// <summary>
    /// Any number of incoming fields, including none, ends with the instance unchanged.
    /// </summary>
    public void Read (TProtocol iprot)
    {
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
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        // Keeps the protocol's depth count balanced when this struct sits inside another being
        // read.
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        // The struct name is passed to WriteStructBegin, and no fields come after it.
        TStruct struc = new TStruct("PenKerfCompensation");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "PenKerfCompensation()";
    }
  }

  [Serializable]
  public partial class RasterPoint : TBase
  {
    public RasterPoint() {
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // Stop marks the struct's end; every other type, including one this class would never
          // write, is skipped.
          if (field.Type == TType.Stop) {
            break;
          }
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        // The written form carries no point data, only the struct's framing.
        TStruct struc = new TStruct("RasterPoint");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "RasterPoint()";
    }
  }

  [Serializable]
  public partial class RasterSettings : TBase
  {
    public RasterSettings() {
    }

    public void Read (TProtocol iprot)
    {
      // This increment and the finally's decrement together bracket the whole read.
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
          TProtocolUtil.Skip(iprot, field.Type);
          // Called once per skipped field, so begin and end calls stay paired.
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("RasterSettings");
        oprot.WriteStructBegin(struc);
        // The stop marker is written even though no fields precede it; the reader relies on it to
        // end its loop.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "RasterSettings()";
    }
  }

  [Serializable]
  public partial class Stamp : TBase
  {
    public Stamp() {
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          // Each pass reads exactly one header, and then either stops or consumes that field's
          // value.
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) {
            break;
          }
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        // Writes the same three calls as every struct here, naming it Stamp.
        TStruct struc = new TStruct("Stamp");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      // Always the bare type name.
      return "Stamp()";
    }
  }

  [Serializable]
  public partial class StampMeta : TBase
  {
    public StampMeta() {
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          // At the end of the struct this returns a Stop header rather than throwing.
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) {
            break;
          }
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        // Closes the struct only after its last field has been consumed.
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("StampMeta");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        // Undoes Write's increment on every path, including an exception from the protocol.
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "StampMeta()";
    }
  }

  [Serializable]
  public partial class VectorMotionSettings : TBase
  {
    public VectorMotionSettings() {
    }

    /// <summary>
    /// Reading to the Stop header consumes the whole struct even though nothing is kept, so
    /// following data stays readable.
    /// </summary>
    public void Read (TProtocol iprot)
    {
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
          // The value's type alone tells Skip how much to read and drop.
          TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("VectorMotionSettings");
        oprot.WriteStructBegin(struc);
        // The reader's loop ends at this marker, so the struct reads back empty.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "VectorMotionSettings()";
    }
  }
}
