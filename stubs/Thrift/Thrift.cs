// Stand-in for the Apache Thrift 0.9.3 C# runtime (not served by any registry in a fitting form): the service-level
// types that 002_Control's generated DatabaseService code calls. Own code, written from those callers.
using System;
using System.Collections.Generic;
using Thrift.Protocol;

namespace Thrift
{
    /// <summary>Reads one call from iprot, runs it and writes the reply to oprot.</summary>
    public interface TProcessor
    {
        bool Process(TProtocol iprot, TProtocol oprot);
    }

    public class TException : Exception
    {
        public TException(string message) : base(message) { }
    }

    /// <summary>An error a service sends back instead of a reply: field 1 the message, field 2 the type.</summary>
    public class TApplicationException : TException
    {
        public enum ExceptionType
        {
            Unknown = 0,
            UnknownMethod = 1,
            MissingResult = 5,
            InternalError = 6,
        }

        protected ExceptionType type;

        public TApplicationException(ExceptionType type, string message) : base(message)
        {
            this.type = type;
        }

        public static TApplicationException Read(TProtocol iprot)
        {
            string message = null;
            ExceptionType type = ExceptionType.Unknown;
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                    break;
                if (field.ID == 1 && field.Type == TType.String)
                    message = iprot.ReadString();
                else if (field.ID == 2 && field.Type == TType.I32)
                    type = (ExceptionType)iprot.ReadI32();
                else
                    TProtocolUtil.Skip(iprot, field.Type);
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
            return new TApplicationException(type, message);
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("TApplicationException"));
            TField field = new TField();
            if (!string.IsNullOrEmpty(Message))
            {
                field.Name = "message";
                field.Type = TType.String;
                field.ID = 1;
                oprot.WriteFieldBegin(field);
                oprot.WriteString(Message);
                oprot.WriteFieldEnd();
            }
            field.Name = "type";
            field.Type = TType.I32;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32((int)type);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }
}

namespace Thrift.Collections
{
    /// <summary>The set type of generated code (Thrift set&lt;T&gt;).</summary>
    public class THashSet<T> : HashSet<T>
    {
    }
}
