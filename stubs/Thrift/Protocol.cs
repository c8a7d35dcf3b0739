// Stand-in for the Apache Thrift 0.9.3 C# runtime (not served by any registry in a fitting form): the protocol
// base types that 002_Control's generated structs and service code call. Own code, written from those callers.
using System;
using Thrift.Transport;

namespace Thrift.Protocol
{
    /// <summary>A generated struct: reads and writes itself through a protocol.</summary>
    public interface TBase
    {
        void Read(TProtocol tProtocol);
        void Write(TProtocol tProtocol);
    }

    /// <summary>Wire types; the numbers are Thrift's.</summary>
    public enum TType : byte
    {
        /// <summary>
        /// Thrift's TType also has Void, numbered 1, which this enum leaves out.
        /// </summary>
        Stop = 0,
        Bool = 2,
        Byte = 3,
        Double = 4,
        I16 = 6,
        I32 = 8,
        I64 = 10,
        String = 11,
        Struct = 12,
        Map = 13,
        Set = 14,
        List = 15,
    }

    public enum TMessageType
    {
        /// <summary>
        /// Thrift also defines Oneway, numbered 4, which this enum lacks.
        /// </summary>
        Call = 1,
        Reply = 2,
        Exception = 3,
    }

    public struct TMessage
    {
        public TMessage(string name, TMessageType type, int seqid)
        {
            Name = name;
            Type = type;
            SeqID = seqid;
        }

        public string Name { get; }
        public TMessageType Type { get; }
        public int SeqID { get; }
    }

    public struct TStruct
    {
        public TStruct(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public struct TField
    {
        public string Name { get; set; }
        public TType Type { get; set; }
        public short ID { get; set; }
    }

    public struct TList
    {
        public TList(TType elementType, int count)
        {
            ElementType = elementType;
            Count = count;
        }

        public TType ElementType { get; }
        public int Count { get; }
    }

    public struct TSet
    {
        public TSet(TType elementType, int count)
        {
            ElementType = elementType;
            Count = count;
        }

        public TType ElementType { get; }
        public int Count { get; }
    }

    public struct TMap
    {
        public TMap(TType keyType, TType valueType, int count)
        {
            KeyType = keyType;
            ValueType = valueType;
            Count = count;
        }

        public TType KeyType { get; }
        public TType ValueType { get; }
        public int Count { get; }
    }

    public class TProtocolException : TException
    {
        /// <summary>
        /// Only a message is kept, while Thrift's TProtocolException also carries a type code, such
        /// as its depth-limit code, that callers can read.
        /// </summary>
        public TProtocolException(string message) : base(message) { }
    }

    /// <summary>Writes and reads Thrift values on a transport in one wire format.</summary>
    public abstract class TProtocol : IDisposable
    {
        /// <summary>
        /// The limit is fixed at 64 here, the same default Thrift uses, but Thrift lets it be
        /// changed through a RecursionLimit property.
        /// </summary>
        const int RecursionLimit = 64;
        protected TTransport trans;
        int recursionDepth;

        protected TProtocol(TTransport trans)
        {
            this.trans = trans;
        }

        public TTransport Transport
        {
            get { return trans; }
        }

        public void IncrementRecursionDepth()
        {
            if (++recursionDepth > RecursionLimit)
                throw new TProtocolException("Depth limit exceeded");
        }

        public void DecrementRecursionDepth()
        {
            --recursionDepth;
        }

        public void Dispose()
        {
            trans.Dispose();
        }

        public abstract void WriteMessageBegin(TMessage message);
        public abstract void WriteMessageEnd();
        public abstract void WriteStructBegin(TStruct struc);
        public abstract void WriteStructEnd();
        public abstract void WriteFieldBegin(TField field);
        public abstract void WriteFieldEnd();
        public abstract void WriteFieldStop();
        public abstract void WriteMapBegin(TMap map);
        public abstract void WriteMapEnd();
        public abstract void WriteListBegin(TList list);
        public abstract void WriteListEnd();
        public abstract void WriteSetBegin(TSet set);
        public abstract void WriteSetEnd();
        /// <summary>
        /// Of the scalar writers only WriteBool, WriteI32, WriteDouble and WriteString are
        /// declared, while Thrift's TProtocol also has WriteByte, WriteI16, WriteI64 and
        /// WriteBinary, and ReadBinary among its readers.
        /// </summary>
        public abstract void WriteBool(bool b);
        public abstract void WriteI32(int i32);
        public abstract void WriteDouble(double d);
        public abstract void WriteString(string s);

        public abstract TMessage ReadMessageBegin();
        public abstract void ReadMessageEnd();
        public abstract TStruct ReadStructBegin();
        public abstract void ReadStructEnd();
        public abstract TField ReadFieldBegin();
        public abstract void ReadFieldEnd();
        public abstract TMap ReadMapBegin();
        public abstract void ReadMapEnd();
        public abstract TList ReadListBegin();
        public abstract void ReadListEnd();
        public abstract TSet ReadSetBegin();
        public abstract void ReadSetEnd();
        public abstract bool ReadBool();
        public abstract sbyte ReadByte();
        public abstract short ReadI16();
        public abstract int ReadI32();
        public abstract long ReadI64();
        public abstract double ReadDouble();
        public abstract string ReadString();
    }

    public static class TProtocolUtil
    {
        /// <summary>Reads and drops one value of the given type: a field the reader does not know.</summary>
        public static void Skip(TProtocol prot, TType type)
        {
            prot.IncrementRecursionDepth();
            try
            {
                switch (type)
                {
                    case TType.Bool: prot.ReadBool(); break;
                    case TType.Byte: prot.ReadByte(); break;
                    case TType.I16: prot.ReadI16(); break;
                    case TType.I32: prot.ReadI32(); break;
                    case TType.I64: prot.ReadI64(); break;
                    case TType.Double: prot.ReadDouble(); break;
                    case TType.String: prot.ReadString(); break;
                    case TType.Struct:
                        prot.ReadStructBegin();
                        while (true)
                        {
                            TField field = prot.ReadFieldBegin();
                            if (field.Type == TType.Stop)
                                break;
                            Skip(prot, field.Type);
                            prot.ReadFieldEnd();
                        }
                        prot.ReadStructEnd();
                        break;
                    case TType.Map:
                        TMap map = prot.ReadMapBegin();
                        for (int i = 0; i < map.Count; i++)
                        {
                            Skip(prot, map.KeyType);
                            Skip(prot, map.ValueType);
                        }
                        prot.ReadMapEnd();
                        break;
                    case TType.Set:
                        TSet set = prot.ReadSetBegin();
                        for (int i = 0; i < set.Count; i++)
                            Skip(prot, set.ElementType);
                        prot.ReadSetEnd();
                        break;
                    case TType.List:
                        TList list = prot.ReadListBegin();
                        for (int i = 0; i < list.Count; i++)
                            Skip(prot, list.ElementType);
                        prot.ReadListEnd();
                        break;
                    default:
                        throw new TProtocolException("Cannot skip a value of type " + type);
                }
            }
            finally
            {
                prot.DecrementRecursionDepth();
            }
        }
    }
}
