// Stand-in for the Apache Thrift 0.9.3 C# runtime (not served by any registry in a fitting form): Thrift's JSON
// wire format, which 002_Control speaks to its database service. Own code, written from its callers and the format:
// a message is [1,"name",type,seqid,{struct}], a struct {"id":{"type":value},...}, a list or set
// ["type",count,values...], a map ["keytype","valuetype",count,{"key":value,...}]; bools are 1/0.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Thrift.Transport;

namespace Thrift.Protocol
{
    public class TJSONProtocol : TProtocol
    {
        static readonly Dictionary<TType, string> typeNames = new Dictionary<TType, string>
        {
            { TType.Bool, "tf" }, { TType.Byte, "i8" }, { TType.I16, "i16" }, { TType.I32, "i32" },
            { TType.I64, "i64" }, { TType.Double, "dbl" }, { TType.String, "str" }, { TType.Struct, "rec" },
            { TType.Map, "map" }, { TType.Set, "set" }, { TType.List, "lst" },
        };

        /// <summary>A JSON array or object being written or read; an object's items alternate name and value.</summary>
        class Context
        {
            public bool IsObject;
            public int Count;
        }

        readonly Stack<Context> contexts = new Stack<Context>();
        readonly byte[] one = new byte[1];
        bool hasPeeked;

        public TJSONProtocol(TTransport trans) : base(trans)
        {
        }

        static TType TypeOf(string name)
        {
            foreach (KeyValuePair<TType, string> pair in typeNames)
                if (pair.Value == name)
                    return pair.Key;
            throw new TProtocolException("Unknown type " + name);
        }

        /// <summary>Writes or reads the ',' or ':' before the next item; true when that item is an object's name,
        /// which JSON wants quoted.</summary>
        bool Separator(bool read)
        {
            if (contexts.Count == 0)
                return false;
            Context context = contexts.Peek();
            if (context.Count > 0)
            {
                char separator = context.IsObject && context.Count % 2 == 1 ? ':' : ',';
                if (read)
                    Expect(separator);
                else
                    WriteRaw(separator.ToString());
            }
            bool isName = context.IsObject && context.Count % 2 == 0;
            context.Count++;
            return isName;
        }

        void WriteRaw(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            trans.Write(bytes, 0, bytes.Length);
        }

        void WriteBegin(bool isObject)
        {
            Separator(false);
            WriteRaw(isObject ? "{" : "[");
            contexts.Push(new Context { IsObject = isObject });
        }

        void WriteEnd(bool isObject)
        {
            contexts.Pop();
            WriteRaw(isObject ? "}" : "]");
        }

        void WriteNumber(string text)
        {
            WriteRaw(Separator(false) ? "\"" + text + "\"" : text);
        }

        void WriteJsonString(string text)
        {
            Separator(false);
            StringBuilder quoted = new StringBuilder("\"");
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': quoted.Append("\\\""); break;
                    case '\\': quoted.Append("\\\\"); break;
                    case '\b': quoted.Append("\\b"); break;
                    case '\f': quoted.Append("\\f"); break;
                    case '\n': quoted.Append("\\n"); break;
                    case '\r': quoted.Append("\\r"); break;
                    case '\t': quoted.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            quoted.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            quoted.Append(c);
                        break;
                }
            }
            WriteRaw(quoted.Append('"').ToString());
        }

        public override void WriteMessageBegin(TMessage message)
        {
            WriteBegin(false);
            WriteNumber("1");
            WriteJsonString(message.Name);
            WriteNumber(((int)message.Type).ToString(CultureInfo.InvariantCulture));
            WriteNumber(message.SeqID.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteMessageEnd()
        {
            WriteEnd(false);
        }

        public override void WriteStructBegin(TStruct struc)
        {
            WriteBegin(true);
        }

        public override void WriteStructEnd()
        {
            WriteEnd(true);
        }

        public override void WriteFieldBegin(TField field)
        {
            WriteNumber(field.ID.ToString(CultureInfo.InvariantCulture));
            WriteBegin(true);
            WriteJsonString(typeNames[field.Type]);
        }

        public override void WriteFieldEnd()
        {
            WriteEnd(true);
        }

        public override void WriteFieldStop()
        {
        }

        public override void WriteMapBegin(TMap map)
        {
            WriteBegin(false);
            WriteJsonString(typeNames[map.KeyType]);
            WriteJsonString(typeNames[map.ValueType]);
            WriteNumber(map.Count.ToString(CultureInfo.InvariantCulture));
            WriteBegin(true);
        }

        public override void WriteMapEnd()
        {
            WriteEnd(true);
            WriteEnd(false);
        }

        void WriteCollectionBegin(TType elementType, int count)
        {
            WriteBegin(false);
            WriteJsonString(typeNames[elementType]);
            WriteNumber(count.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteListBegin(TList list)
        {
            WriteCollectionBegin(list.ElementType, list.Count);
        }

        public override void WriteListEnd()
        {
            WriteEnd(false);
        }

        public override void WriteSetBegin(TSet set)
        {
            WriteCollectionBegin(set.ElementType, set.Count);
        }

        public override void WriteSetEnd()
        {
            WriteEnd(false);
        }

        public override void WriteBool(bool b)
        {
            WriteNumber(b ? "1" : "0");
        }

        public override void WriteI32(int i32)
        {
            WriteNumber(i32.ToString(CultureInfo.InvariantCulture));
        }

        public override void WriteDouble(double d)
        {
            string text = d.ToString("R", CultureInfo.InvariantCulture);
            if (double.IsNaN(d) || double.IsInfinity(d))
                WriteJsonString(text);
            else
                WriteNumber(text);
        }

        public override void WriteString(string s)
        {
            WriteJsonString(s);
        }

        byte Peek()
        {
            if (!hasPeeked)
                trans.ReadAll(one, 0, 1);
            hasPeeked = true;
            return one[0];
        }

        byte ReadRaw()
        {
            byte b = Peek();
            hasPeeked = false;
            return b;
        }

        void Expect(char expected)
        {
            byte b = ReadRaw();
            if (b != expected)
                throw new TProtocolException("Expected '" + expected + "' but found '" + (char)b + "'");
        }

        void ReadBegin(bool isObject)
        {
            Separator(true);
            Expect(isObject ? '{' : '[');
            contexts.Push(new Context { IsObject = isObject });
        }

        void ReadEnd(bool isObject)
        {
            Expect(isObject ? '}' : ']');
            contexts.Pop();
        }

        string ReadQuoted()
        {
            Expect('"');
            StringBuilder text = new StringBuilder();
            MemoryStream utf8 = new MemoryStream();
            while (true)
            {
                byte b = ReadRaw();
                if (b == '"')
                    break;
                if (b != '\\')
                {
                    utf8.WriteByte(b);
                    continue;
                }
                text.Append(Encoding.UTF8.GetString(utf8.ToArray()));
                utf8.SetLength(0);
                char escaped = (char)ReadRaw();
                switch (escaped)
                {
                    case 'b': text.Append('\b'); break;
                    case 'f': text.Append('\f'); break;
                    case 'n': text.Append('\n'); break;
                    case 'r': text.Append('\r'); break;
                    case 't': text.Append('\t'); break;
                    case 'u':
                        string hex = "";
                        for (int i = 0; i < 4; i++)
                            hex += (char)ReadRaw();
                        text.Append((char)int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        break;
                    // Any other escaped character is kept as itself, so an escape that JSON does
                    // not define, such as \x, passes in this stub, while Thrift's own reader
                    // throws for anything other than a quote, a backslash, a slash, b, f, n, r, t
                    // or u.
                    default: text.Append(escaped); break;
                }
            }
            return text.Append(Encoding.UTF8.GetString(utf8.ToArray())).ToString();
        }

        string ReadJsonString()
        {
            Separator(true);
            return ReadQuoted();
        }

        /// <summary>The text of a number, quoted (object names, NaN, Infinity) or not.</summary>
        string ReadNumberText()
        {
            Separator(true);
            // Takes a quoted or bare number in any position and parses whatever text is inside the
            // quotes, while Thrift's own JSON reader requires the quotes exactly where the number
            // is an object name and, for doubles, accepts a quoted value elsewhere only when it is
            // NaN or an infinity.
            if (Peek() == '"')
                return ReadQuoted();
            StringBuilder text = new StringBuilder();
            while ("+-.0123456789Ee".IndexOf((char)Peek()) >= 0)
                text.Append((char)ReadRaw());
            return text.ToString();
        }

        long ReadInteger()
        {
            return long.Parse(ReadNumberText(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public override TMessage ReadMessageBegin()
        {
            ReadBegin(false);
            if (ReadInteger() != 1)
                throw new TProtocolException("Unsupported JSON protocol version");
            string name = ReadJsonString();
            TMessageType type = (TMessageType)ReadInteger();
            return new TMessage(name, type, (int)ReadInteger());
        }

        public override void ReadMessageEnd()
        {
            ReadEnd(false);
        }

        public override TStruct ReadStructBegin()
        {
            ReadBegin(true);
            return new TStruct();
        }

        public override void ReadStructEnd()
        {
            ReadEnd(true);
        }

        public override TField ReadFieldBegin()
        {
            if (Peek() == '}')
                return new TField { Type = TType.Stop };
            short id = (short)ReadInteger();
            ReadBegin(true);
            return new TField { ID = id, Type = TypeOf(ReadJsonString()) };
        }

        public override void ReadFieldEnd()
        {
            ReadEnd(true);
        }

        public override TMap ReadMapBegin()
        {
            ReadBegin(false);
            TType keyType = TypeOf(ReadJsonString());
            TType valueType = TypeOf(ReadJsonString());
            int count = (int)ReadInteger();
            ReadBegin(true);
            return new TMap(keyType, valueType, count);
        }

        public override void ReadMapEnd()
        {
            ReadEnd(true);
            ReadEnd(false);
        }

        TType ReadCollectionBegin()
        {
            ReadBegin(false);
            return TypeOf(ReadJsonString());
        }

        public override TList ReadListBegin()
        {
            TType elementType = ReadCollectionBegin();
            return new TList(elementType, (int)ReadInteger());
        }

        public override void ReadListEnd()
        {
            ReadEnd(false);
        }

        public override TSet ReadSetBegin()
        {
            TType elementType = ReadCollectionBegin();
            return new TSet(elementType, (int)ReadInteger());
        }

        public override void ReadSetEnd()
        {
            ReadEnd(false);
        }

        public override bool ReadBool()
        {
            return ReadInteger() != 0;
        }

        public override sbyte ReadByte()
        {
            return (sbyte)ReadInteger();
        }

        public override short ReadI16()
        {
            return (short)ReadInteger();
        }

        public override int ReadI32()
        {
            return (int)ReadInteger();
        }

        public override long ReadI64()
        {
            return ReadInteger();
        }

        public override double ReadDouble()
        {
            return double.Parse(ReadNumberText(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public override string ReadString()
        {
            return ReadJsonString();
        }
    }
}
