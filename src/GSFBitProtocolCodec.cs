/*
 * Frames and serializes messages in a bit-packed format. Lengths travel as big-endian 7-bit groups
 * whose high bit means another byte follows. BitOutput accumulates values in a GSFBitStream and
 * copies them to a BinaryWriter on CommitToWriter. BitInput copies the reader's MemoryStream into
 * its own GSFBitStream and reads values back in the same order, choosing a reader delegate per
 * type by name and reflection. ReadMessage reads a leading flag bit, then a header, asks the
 * factory for a message and lets it deserialize its remaining members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
public class GSFBitProtocolCodec : GSFCommsObject, GSFIProtocolCodec {
    internal const bool DebugMode = true;
    /// <summary>
    /// Added to the seconds value of a date when writing and subtracted when reading.
    /// </summary>
    internal const int EPOCHSHIFT = 31622400;
    #region IProtocolCodec Members
    public ProtocolType Protocol {
        get {
            return ProtocolType.Bit;
        }
    }
    /// <summary>
    /// bytesAvailable caps how many length bytes may be consumed. Example: bytes 0x82 0x2C give (2
    /// &lt;&lt; 7) | 0x2C = 300 with numLengthBytes 2. WriteLength emits at most four bytes, 28
    /// bits.
    /// </summary>
    public int ReadLength(BinaryReader reader, int bytesAvailable, out int numLengthBytes) {
        numLengthBytes = 0;
        // Bit protocol uses variable width encoding to store length.
        // First read all the bytes necessary to calculate the length, noting how many length bytes were in the message.
        byte currentLengthByte;
        int length = 0;
        do {
            // Error if we try to read past the end of the data.
            if (bytesAvailable-- == 0) {
                throw new EndOfStreamException();
            }
            currentLengthByte = reader.ReadByte();
            // Shift the previously read bits up and then add the remainder of the current byte length (127 masks off the echo bit).
            length <<= 7;
            length |= (0x7F & currentLengthByte);
            numLengthBytes++;
            // Continue until we get a length byte with echo bit unset.
        } while ((0x80 & currentLengthByte) != 0);
        return length;
    }
    /// <summary>
    /// Rewinds to the start of the stream rather than using the current position, so it asks
    /// whether the length prefix at offset 0 ends within the first length bytes. The caller's
    /// position is restored in every case. Running out of stream data also yields false, since
    /// BinaryReader.ReadByte throws EndOfStreamException there.
    /// </summary>
    public bool CheckHasLength(BinaryReader reader, int length) {
        long start = reader.BaseStream.Position;
        reader.BaseStream.Position = 0;
        try {
            int bytesRequired;
            this.ReadLength(reader, length, out bytesRequired);
            return true;
        } catch (EndOfStreamException) {
            return false;
        } finally {
            reader.BaseStream.Position = start;
        }
    }
    /// <summary>
    /// Emits only as many groups as the value needs, highest first. Example: 300 writes 0x82 then
    /// 0x2C, and 127 writes the single byte 0x7F. 268435455 is the largest value that four 7-bit
    /// groups hold.
    /// </summary>
    public void WriteLength(uint length, BinaryWriter writer) {
        if (length > 268435455) throw new ArgumentException("length is out of range");
        // split the length in 7 bit portions setting the echo bit as necessary
        if (length > 2097151) writer.Write((byte)(0x80 | (0x7F & (length >> 21))));
        if (length > 16383) writer.Write((byte)(0x80 | (0x7F & (length >> 14))));
        if (length > 127) writer.Write((byte)(0x80 | (0x7F & (length >> 7))));
        writer.Write((byte)(0x7F & length));
    }
    /// <summary>
    /// A fresh BitOutput per call means nothing buffered from earlier messages is written.
    /// </summary>
    public void WriteMessage(GSFMessage msg, BinaryWriter writer) {
        GSFIProtocolOutput output = this.CreateOutput();
        output.OutputWriter = writer;
        output.Write(msg);
        // must commit explicitly since this object is our output
        output.CommitToWriter();
    }
    /// <summary>
    /// Each call uses a fresh BitInput, which copies the reader's whole MemoryStream and reads from
    /// that copy rather than through the reader. The header comes from whatever reader GetReader
    /// picks for its type; a null header or a nonzero resultCode yields an error message without
    /// calling the factory. The message then reads its members from the same input, right after the
    /// header.
    /// </summary>
    public GSFMessage ReadMessage(BinaryReader reader) {
        GSFIProtocolInput input = this.CreateInput();
        // set the the input buffer: this is used over and over again in message parsing
        input.InputReader = reader;
        // first read a boolean indicating whether the message is a response or request
        if (input.ReadBool()) {
            return null;
        }
        MessageHeader header = (MessageHeader)input.ReadObject(typeof(MessageHeader));
        if (header == null || header.resultCode != 0) {
            return new GSFErrorMessage(header);
        }
        // The factory supplies an empty message for the header; a null result is logged and
        // thrown.
        GSFMessage msg = this.messageFactory.BuildMessage(header);
        if (msg == null) {
            throw LogError("null message encountered. header: {0}", header);
        }
        msg.DeserializeMembers(ProtocolType.Bit, input);
        return msg;
    }
    public GSFIProtocolInput CreateInput() {
        return new BitInput();
    }
    public GSFIProtocolOutput CreateOutput() {
        return new BitOutput();
    }
    #endregion
    /// <summary>
    /// Set once at construction and used only by ReadMessage.
    /// </summary>
    private IMessageFactory messageFactory;
    public GSFBitProtocolCodec(IMessageFactory messageFactory) {
        this.messageFactory = messageFactory;
    }
    /// <summary>
    /// Maps a successfully read header to the message instance whose members are read next.
    /// </summary>
    public interface IMessageFactory {
        GSFMessage BuildMessage(MessageHeader header);
    }
    /// <summary>
    /// Reads values in the order BitOutput wrote them. Reflection results are cached per type in
    /// the three dictionaries below, separately for each instance.
    /// </summary>
    public class BitInput : BitBase, GSFIProtocolInput {
        #region GSFIProtocolInput
        private BinaryReader inputReader;
        private Dictionary<Type, System.Reflection.MethodInfo> readListCache = new Dictionary<Type, System.Reflection.MethodInfo>();
        private Dictionary<Type, System.Reflection.MethodInfo> readDictCache = new Dictionary<Type, System.Reflection.MethodInfo>();
        private Dictionary<Type, System.Reflection.MethodInfo> readEnumCache = new Dictionary<Type, System.Reflection.MethodInfo>();
        private delegate object ReadElementDelegate();
        /// <summary>
        /// The setter requires a MemoryStream under the reader, since the cast throws otherwise. It
        /// copies the stream's entire contents from its start, regardless of position, so later
        /// changes to the stream are not seen.
        /// </summary>
        public BinaryReader InputReader {
            get {
                return this.inputReader;
            }
            set {
                this.bitStream.Buffer = ((MemoryStream)value.BaseStream).ToArray();
                this.inputReader = value;
            }
        }
        /// <summary>
        /// Both overloads throw when GetReader has no case for the type, since it then returns a
        /// null delegate.
        /// </summary>
        public T ReadObject<T>() {
            return (T)this.GetReader(typeof(T)).Invoke();
        }
        public object ReadObject(Type type) {
            return this.GetReader(type).Invoke();
        }
        public bool ReadBool() {
            bool value = false;
            value = this.bitStream.Get();
            return value;
        }
        public byte ReadByte() {
            byte value = 0;
            value = this.bitStream.GetByte();
            return value;
        }
        /// <summary>
        /// A length of -1 means null and 0 means an empty array; a positive length is checked
        /// against the bits left before the bytes are read.
        /// </summary>
        public byte[] ReadByteArray() {
            byte[] values = null;
            int i = this.bitStream.GetIntCompressed();
            switch (i) {
            case -1: {
                    return null;
                }
            case 0: {
                    values = new byte[0];
                    break;
                }
            default: {
                    this.RequireBytes(i);
                    values = this.bitStream.GetBytesAligned(i);
                    break;
                }
            }
            return values;
        }
        /// <summary>
        /// Position counts bits; the long product keeps buffers over 256 MiB from overflowing int.
        /// </summary>
        private long RemainingBits() {
            return (long)this.bitStream.Buffer.Length * 8 - this.bitStream.Position;
        }
        /// <summary>
        /// Rejects a declared byte count larger than the data left, so a bad length fails with
        /// EndOfStreamException instead of attempting a large read.
        /// </summary>
        private void RequireBytes(int count) {
            if ((long)count * 8 > this.RemainingBits()) {
                throw new EndOfStreamException();
            }
        }
        /// <summary>
        /// Clamps a declared element count to between zero and the bits left, so preallocation
        /// stays bounded: a count of 1000000 with 400 bits left gives 400, and a negative count
        /// gives 0.
        /// </summary>
        private int InitialCapacity(int count) {
            return (int)Math.Max(0L, Math.Min(count, this.RemainingBits()));
        }
        /// <summary>
        /// A leading set bit means null. Otherwise a fixed-width long of seconds offset by
        /// EPOCHSHIFT follows. The writer stores Epoch itself as exactly EPOCHSHIFT, which reads
        /// back as zero milliseconds. Any stored value below EPOCHSHIFT is clamped to Epoch, so
        /// dates before it do not round-trip.
        /// </summary>
        public DateTime? ReadUtcDate() {
            DateTime? value = null;
            if (this.bitStream.Get()) return value;
            double ms = (this.bitStream.GetLong() - EPOCHSHIFT) * 1000d;
            value = MillisecondsFromEpoch(ms < 0 ? 0 : ms);
            return value;
        }
        /// <summary>
        /// Chars travel as compressed shorts, matching BitOutput.Write(char); the cast back
        /// restores the same 16-bit code unit.
        /// </summary>
        public char ReadChar() {
            char value = '\0';
            value = (char)this.bitStream.GetShortCompressed();
            return value;
        }
        /// <summary>
        /// Doubles and floats travel as fixed-width bit patterns converted by GSFNumberUtils, not
        /// in compressed form.
        /// </summary>
        public double ReadDouble() {
            double value = 0;
            value = GSFNumberUtils.LongBitsToDouble(this.bitStream.GetLong());
            return value;
        }
        public float ReadFloat() {
            float value = 0;
            value = GSFNumberUtils.IntBitsToFloat(this.bitStream.GetInt());
            return value;
        }
        /// <summary>
        /// Enums travel as their name string, as BitOutput.Write(Enum) sends them. A null string
        /// gives null, and a name that Enum.Parse rejects is logged and rethrown as IOException.
        /// </summary>
        public object ReadEnum(Type type) {
            object value = null;
            string s = this.ReadString();
            if (s == null) return null;
            try {
                value = Enum.Parse(type, s);
                return value;
            } catch (Exception e) {
                this.LogError(e.ToString());
                throw new IOException("Invalid enum value: " + s, e);
            }
        }
        /// <summary>
        /// Shorts, ints and longs are read in compressed form, as the matching Write overloads
        /// store them.
        /// </summary>
        public short ReadShort() {
            short value = 0;
            value = this.bitStream.GetShortCompressed();
            return value;
        }
        public int ReadInt() {
            int value = 0;
            value = this.bitStream.GetIntCompressed();
            return value;
        }
        public int[] ReadIntArray() {
            int[] values = null;
            int i = this.bitStream.GetIntCompressed();
            if (0 > i) {
                return null;
            }
            // The count is clamped only for preallocation; the loop still reads i values.
            List<int> array = new List<int>(this.InitialCapacity(i));
            for (int j = 0; j < i; j++) {
                array.Add(this.bitStream.GetIntCompressed());
            }
            values = array.ToArray();
            return values;
        }
        public long ReadLong() {
            long value = 0;
            value = this.bitStream.GetLongCompressed();
            return value;
        }
        /// <summary>
        /// The null flag comes first. The three small fields are read as compressed ints and
        /// narrowed to byte, and the number as a compressed long, in the order Write(GSFOID) puts
        /// them.
        /// </summary>
        public GSFOID ReadOID() {
            GSFOID value = null;
            if (this.bitStream.Get()) return null;
            int oclass = this.bitStream.GetIntCompressed();
            int otype = this.bitStream.GetIntCompressed();
            int server = this.bitStream.GetIntCompressed();
            long number = this.bitStream.GetLongCompressed();
            value = new GSFOID((byte)oclass, (byte)otype, (byte)server, number);
            return value;
        }
        /// <summary>
        /// Any negative length yields null; the length counts UTF-8 bytes, not characters.
        /// </summary>
        public string ReadString() {
            string value = null;
            int length = this.bitStream.GetIntCompressed();
            if (0 > length) return null;
            this.RequireBytes(length);
            value = GSFTextUtils.FromUtf8Bytes(this.bitStream.GetBytesAligned(length));
            return value;
        }
        /// <summary>
        /// A negative count gives null. The element reader is resolved once before the loop, and
        /// elements carry no flag of their own here, so nullity comes from each element's own
        /// encoding.
        /// </summary>
        public List<T> ReadObjectList<T>() where T : class {
            List<T> values = null;
            int i = this.bitStream.GetIntCompressed();
            if (0 > i) return null;
            values = new List<T>(this.InitialCapacity(i));
            ReadElementDelegate readItem = this.GetReader(typeof(T));
            for (int j = 0; j < i; j++) {
                values.Add((T)readItem());
            }
            return values;
        }
        /// <summary>
        /// Unlike the other collection readers, a negative count gives an empty list. Each element
        /// is preceded by a flag, and a set flag skips the element entirely: count 3 with flags 0,
        /// 1, 0 yields two entries, not a null placeholder.
        /// </summary>
        public List<object> ReadValueList(Type type) {
            List<object> values = null;
            int i = this.bitStream.GetIntCompressed();
            if (0 > i) {
                return new List<object>();
            }
            values = new List<object>(this.InitialCapacity(i));
            ReadElementDelegate readItem = this.GetReader(type);
            for (int j = 0; j < i; j++) {
                if (!this.bitStream.Get()) {
                    values.Add(readItem());
                    continue;
                }
            }
            return values;
        }
        /// <summary>
        /// Each entry is a string key followed by its value; a repeated key overwrites the earlier
        /// value through the indexer.
        /// </summary>
        public Dictionary<string, T> ReadObjectDictionary<T>() where T : class {
            Dictionary<string, T> values = null;
            int i = this.bitStream.GetIntCompressed();
            if (0 > i) return null;
            values = new Dictionary<string, T>(this.InitialCapacity(i));
            ReadElementDelegate readItem = this.GetReader(typeof(T));
            for (int j = 0; j < i; j++) {
                values[ReadString()] = (T)readItem();
            }
            return values;
        }
        /// <summary>
        /// Like ReadObjectDictionary, except each entry is preceded by a flag, and a set flag means
        /// no key or value follows.
        /// </summary>
        public Dictionary<string, T> ReadValueDictionary<T>() where T : struct {
            Dictionary<string, T> values = null;
            int i = this.bitStream.GetIntCompressed();
            if (0 > i) return null;
            values = new Dictionary<string, T>(this.InitialCapacity(i));
            ReadElementDelegate readItem = this.GetReader(typeof(T));
            for (int j = 0; j < i; j++) {
                if (!this.bitStream.Get()) {
                    values[ReadString()] = (T)readItem();
                    continue;
                }
            }
            return values;
        }
        /// <summary>
        /// A leading set bit means null. Otherwise Activator.CreateInstance needs a public
        /// parameterless constructor on the type, and OnDeserialized runs only after all members
        /// have been read.
        /// </summary>
        public object ReadUserDefinedObject(Type type) {
            GSFIExternalizable value = null;
            if (this.bitStream.Get()) return null;
            value = (GSFIExternalizable)Activator.CreateInstance(type);
            value.DeserializeMembers(ProtocolType.Bit, this);
            value.OnDeserialized(ProtocolType.Bit);
            return value;
        }
        #endregion
        #region Readers Factory
        /// <summary>
        /// Checks in a fixed order: user-defined types, then enums, then Nullable unwrapping, then
        /// a switch on the bare type name, so namespaces are ignored. In the Nullable branch the
        /// null bit is consumed here, when the reader is chosen, not each time the delegate runs; a
        /// set bit returns a delegate that yields null. Names with no case give a null delegate.
        /// </summary>
        private ReadElementDelegate GetReader(Type typeToRead) {
            if (IsCustomType(typeToRead)) {
                return delegate() {
                    return this.ReadUserDefinedObject(typeToRead);
                };
            } else if (typeToRead.IsEnum) {
                return delegate() {
                    return GetReadEnumMethod(typeToRead).Invoke(this, new object[] { typeToRead });
                };
            } else if ( typeToRead.Name == "Nullable`1" ) {
                // Handle when we have a nullable primitive or string
                typeToRead = typeToRead.GetGenericArguments()[0];
                // First bit denotes nullity
                if (this.bitStream.Get()) return delegate() { return null;  };
            }
            switch (typeToRead.Name) {
            case "Boolean": {
                    return delegate() {
                        return ReadBool();
                    };
                }
            case "Char": {
                    return delegate() {
                        return ReadChar();
                    };
                }
            case "Double": {
                    return delegate() {
                        return ReadDouble();
                    };
                }
            case "DateTime": {
                    return delegate() {
                        return ReadUtcDate();
                    };
                }
            case "Int16": {
                    return delegate() {
                        return ReadShort();
                    };
                }
            case "Int32": {
                    return delegate() {
                        return ReadInt();
                    };
                }
            case "Int64": {
                    return delegate() {
                        return ReadLong();
                    };
                }
            case "GSFOID": {
                    return delegate() {
                        return ReadOID();
                    };
                }
            case "Single": {
                    return delegate() {
                        return ReadFloat();
                    };
                }
            case "String": {
                    return delegate() {
                        return ReadString();
                    };
                }
            // Lists and dictionaries look up their generic reader through reflection on each call.
            // Dictionaries use only the value type argument, since keys are always read as
            // strings.
            case "List`1": {
                    return delegate() {
                        System.Reflection.MethodInfo methodInfo = this.GetReadListMethod(typeToRead.GetGenericArguments()[0]);
                        return methodInfo.Invoke(this, new object[] {});
                    };
                }
            case "Dictionary`2": {
                    return delegate() {
                        System.Reflection.MethodInfo methodInfo = this.GetReadDictionaryMethod(typeToRead.GetGenericArguments()[1]);
                        return methodInfo.Invoke(this, new object[] {});
                    };
                }
            case "Int32[]": {
                    return delegate() {
                        return ReadIntArray();
                    };
                }
            case "Byte[]": {
                    return delegate() {
                        return ReadByteArray();
                    };
                }
            default: {
                    return null;
                }
            }
        }
        /// <summary>
        /// Value element types map to ReadValueList and all others to ReadObjectList; the
        /// MethodInfo is cached per element type for later calls.
        /// </summary>
        private System.Reflection.MethodInfo GetReadListMethod(Type t) {
            if (this.readListCache.ContainsKey(t)) return this.readListCache[t];
            System.Reflection.MethodInfo mi;
            if (t.IsValueType) {
                mi = this.GetType().GetMethod("ReadValueList").MakeGenericMethod(new Type[] {
                    t
                });
                this.readListCache[t] = mi;
                return mi;
            }
            mi = this.GetType().GetMethod("ReadObjectList").MakeGenericMethod(new Type[] {
                t
            });
            this.readListCache[t] = mi;
            return mi;
        }
        private System.Reflection.MethodInfo GetReadDictionaryMethod(Type t) {
            if (this.readDictCache.ContainsKey(t)) return this.readDictCache[t];
            System.Reflection.MethodInfo mi;
            if (t.IsValueType) {
                mi = this.GetType().GetMethod("ReadValueDictionary").MakeGenericMethod(new Type[] {
                    t
                });
                this.readDictCache[t] = mi;
                return mi;
            }
            mi = this.GetType().GetMethod("ReadObjectDictionary").MakeGenericMethod(new Type[] {
                t
            });
            this.readDictCache[t] = mi;
            return mi;
        }
        /// <summary>
        /// ReadEnum is not generic and receives the type as its argument, so every enum type caches
        /// the same MethodInfo.
        /// </summary>
        private System.Reflection.MethodInfo GetReadEnumMethod(Type t) {
            if (this.readEnumCache.ContainsKey(t)) return this.readEnumCache[t];
            System.Reflection.MethodInfo mi = this.GetType().GetMethod("ReadEnum");
            this.readEnumCache[t] = mi;
            return mi;
        }
        #endregion
    }
    /// <summary>
    /// Buffers all writes in the inherited bit stream until CommitToWriter copies them out.
    /// </summary>
    public class BitOutput : BitBase, GSFIProtocolOutput {
        #region GSFIProtocolOutput
        private BinaryWriter outputWriter;
        public BinaryWriter OutputWriter {
            get {
                return this.outputWriter;
            }
            set {
                this.outputWriter = value;
            }
        }
        /// <summary>
        /// Writes the first ArrayLength bytes of the buffer, then starts a fresh stream, so the
        /// next commit writes only data added after this one.
        /// </summary>
        public void CommitToWriter() {
            this.outputWriter.Write(this.bitStream.Buffer, 0, this.bitStream.ArrayLength);
            this.bitStream = new GSFBitStream();
        }
        /// <summary>
        /// A top-level null has no type from which to choose an encoding, so it is rejected.
        /// </summary>
        public void Write(object o) {
            if (o == null) throw new Exception("The Bit protocol cannot serialize null as a top-level object");
            this.Write(o, o.GetType());
        }
        /// <summary>
        /// Null values are written in the form the matching reader expects: strings, enums, byte
        /// and int arrays and collections, dictionaries included, as a -1 length or count, and
        /// anything else as a single set bit. Non-null values are dispatched as a user-defined type
        /// first, then as an enum name, then through Nullable unwrapping, and finally by bare type
        /// name.
        /// </summary>
        public void Write(object o, Type t) {
            if (o == null) {
                if (t.Name == "Nullable`1") {
                    t = t.GetGenericArguments()[0];
                }
                if (t == typeof(string) || t.IsEnum) {
                    this.Write((System.String)o);
                } else if (t == typeof(byte[])) {
                    this.Write((System.Byte[])o);
                } else if (t == typeof(int[])) {
                    this.Write((System.Int32[])o);
                } else if (typeof(ICollection).IsAssignableFrom(t)) {
                    this.Write((System.Collections.ICollection)o);
                } else {
                    bitStream.Put(true);
                }
                return;
            }
            if (IsCustomType(t)) {
                this.Write((GSFIExternalizable)o);
                return;
            }
            if (t.IsEnum) {
                this.Write((Enum)o);
                return;
            }
            if (t.Name == "Nullable`1") {
                // Handle nullable primitives & strings
                t = t.GetGenericArguments()[0];
                // The clear bit marks a present value ahead of the unwrapped value itself.
                bitStream.Put(false);
            }
            switch (t.Name) {
            case "Char":
                this.Write((System.Char)o);
                break;
            case "String":
                this.Write((System.String)o);
                break;
            case "Int64":
                this.Write((System.Int64)o);
                break;
            case "Int32":
                this.Write((System.Int32)o);
                break;
            case "Int16":
                this.Write((System.Int16)o);
                break;
            case "Byte":
                this.Write((System.Byte)o);
                break;
            case "Single":
                this.Write((System.Single)o);
                break;
            case "Double":
                this.Write((System.Double)o);
                break;
            case "Boolean":
                this.Write((System.Boolean)o);
                break;
            // The value is passed as DateTime?, so a non-nullable date also carries a clear null
            // bit before its seconds.
            case "DateTime":
                this.Write((System.DateTime?)((DateTime)o));
                break;
            case "Byte[]":
                this.Write((System.Byte[])o);
                break;
            case "Int32[]":
                this.Write((System.Int32[])o);
                break;
            case "Dictionary`2":
                this.Write((System.Collections.IDictionary)o);
                break;
            // Matches by bare name only, so any type named List or List`1 is written as an
            // ICollection.
            case "List":
            case "List`1":
                this.Write((System.Collections.ICollection)o);
                break;
            case "GSFOID":
            case "OID":
                this.Write((GSFOID)o);
                break;
            //Unsigned numeric types are currently unused: throw an exception
            case "UInt16":
            case "UInt32":
            case "UInt64":
                throw new Exception("Unsigned integers (16, 32 and 64 bit) are unsupported");
            default:
                throw new Exception("Could not serialize value: " + o.ToString());
            }
        }
        /// <summary>
        /// Writes the flag null == o; when Put returns true, nothing more is written.
        /// </summary>
        public void Write(GSFIExternalizable o) {
            if (this.bitStream.Put(null == o)) return;
            o.SerializeMembers(ProtocolType.Bit, this);
        }
#endregion
        #region "Primitive Write methods"
        public void Write(char c) {
            this.bitStream.PutShortCompressed((short)c);
        }
        public void Write(long l) {
            this.bitStream.PutLongCompressed(l);
        }
        public void Write(int i) {
            this.bitStream.PutIntCompressed(i);
        }
        public void Write(short s) {
            this.bitStream.PutShortCompressed(s);
        }
        public void Write(byte b) {
            this.bitStream.PutByte(b);
        }
        public void Write(bool b) {
            this.bitStream.Put(b);
        }
        /// <summary>
        /// Floats and doubles are written as fixed-width bit patterns, not compressed, to match
        /// ReadFloat and ReadDouble.
        /// </summary>
        public void Write(float f) {
            this.bitStream.PutInt(GSFNumberUtils.GetIntBits(f));
        }
        public void Write(double d) {
            this.bitStream.PutLong(GSFNumberUtils.GetLongBits(d));
        }
        /// <summary>
        /// Dates lose everything below a second: milliseconds since Epoch are divided as longs,
        /// truncating toward zero, so 1500 ms becomes 1 and -1500 ms becomes -1 before EPOCHSHIFT
        /// is added. DateTime subtraction ignores Kind, so no time-zone conversion happens.
        /// </summary>
        public void Write(DateTime? d) {
            if (bitStream.Put(! d.HasValue))
                return;
            DateTime date = d.Value;
            double milliseconds = GetMillisecondsSinceEpoch(date) / 1000 + EPOCHSHIFT;
            this.bitStream.PutLong((long)milliseconds);
        }
        /// <summary>
        /// The length is the UTF-8 byte count, not the character count, so "é" gives 2. No bytes
        /// follow an empty string, and null writes -1.
        /// </summary>
        public void Write(string s) {
            if (s != null) {
                byte[] bytes = GSFTextUtils.ToUtf8Bytes(s);
                int length = bytes.Length;
                this.bitStream.PutIntCompressed(length);
                if (length > 0) {
                    this.bitStream.PutBytesAligned(bytes);
                }
            } else {
                this.bitStream.PutIntCompressed(-1);
            }
        }
        /// <summary>
        /// Null writes -1, and an empty array writes 0 with no aligned bytes.
        /// </summary>
        public void Write(byte[] values) {
            int length = (values != null ? values.Length : -1);
            this.bitStream.PutIntCompressed(length);
            if (length > 0) {
                this.bitStream.PutBytesAligned(values, 0, length);
            }
        }
        /// <summary>
        /// Each element is compressed separately, after a count that is -1 for null.
        /// </summary>
        public void Write(int[] values) {
            int length = (values != null ? values.Length : -1);
            this.bitStream.PutIntCompressed(length);
            for (int i = 0; i < length; i++) {
                this.bitStream.PutIntCompressed(values[i]);
            }
        }
        #endregion
        #region More GSFIProtocolOutput methods
        /// <summary>
        /// Field order must match ReadOID, which narrows the first three values to byte.
        /// </summary>
        public void Write(GSFOID oid) {
            if (this.bitStream.Put(null == oid)) return;
            bitStream.PutIntCompressed(oid.ObjectClass);
            bitStream.PutIntCompressed(oid.ObjectType);
            bitStream.PutIntCompressed(oid.Server);
            bitStream.PutLongCompressed(oid.ObjectNumber);
        }
        /// <summary>
        /// Enums go by name, so renaming a member changes the wire value; a null enum writes the
        /// null string marker -1.
        /// </summary>
        public void Write(Enum e) {
            this.Write((null == e ? null : e.ToString()));
        }
        #endregion
        private delegate void WriteElementDelegate(object obj);
        /// <summary>
        /// Keys must be strings. An entry with the empty key is left out of the count and skipped
        /// in the loop, so the count matches the entries written: {"": 1, "a": 2} writes count 1,
        /// then "a". All non-null values must share one exact runtime type, taken from the first
        /// non-null value.
        /// </summary>
        public void Write(IDictionary map) {
            int count = map == null ? -1 : map.Count;
            if (count > 0 && map.Contains(String.Empty)) count--;
            this.bitStream.PutIntCompressed(count);
            if (0 >= count) {
                return;
            }
            Type collectionType = map.GetType();
            WriteElementDelegate writeElement = this.GetWriteElement(collectionType);
            Type elementType = null;
            foreach (object key in map.Keys) {
                if (!(key is string)) {
                    throw this.LogError("Dictionaries with non-string keys are not allowed");
                }
                string strKey = (string)key;
                if (0 >= strKey.Length) {
                    LogWarning("Empty key ignored");
                    continue;
                }
                object value = map[strKey];
                // Null values skip the type check and are still written by the element delegate.
                if (value != null) {
                    if (null != elementType) {
                        if (!value.GetType().Equals(elementType)) {
                            throw this.LogError("Dictionaries must be homogenous. Element is {0}. Should be {1}", value.GetType(), elementType);
                        }
                    } else {
                        elementType = value.GetType();
                    }
                }
                this.Write(strKey);
                writeElement(value);
            }
        }
        #region "Handle Collection and Dictionary types"
        /// <summary>
        /// Prefers the static element type: the value argument of Dictionary`2 or the argument of
        /// List`1. Nested collections use their own count-prefixed form, and other known element
        /// types go through Write(object, Type) with that type, so Nullable elements get a presence
        /// bit. With no static type, a null element becomes a single set bit and other elements use
        /// their runtime type.
        /// </summary>
        private WriteElementDelegate GetWriteElement(Type collectionType) {
            // Determine the element type
            Type elementType = null;
            if (collectionType.Name == "Dictionary`2") {
                elementType = collectionType.GetGenericArguments()[1];
            } else if (collectionType.Name == "List`1") {
                elementType = collectionType.GetGenericArguments()[0];
            }
            WriteElementDelegate writeElement;
            // If we know the collection element type statically, write it
            if (elementType != null) {
                // If this is a strongly typed dictionary or list, write out the nested collection
                if (typeof(ICollection).IsAssignableFrom(elementType))
                    writeElement = delegate(object obj) {
                        // Decided from the static element type, so a null nested dictionary still
                        // writes a -1 count.
                        if (typeof(IDictionary).IsAssignableFrom(elementType)) {
                            Write((IDictionary)obj);
                        } else {
                            Write((ICollection)obj);
                        }
                    };
                else if (elementType.Name == "Nullable`1") {
                    writeElement = delegate(object obj) { Write(obj, elementType); };
                } else writeElement = delegate(object obj) { Write(obj, elementType); };
                //If we don't have type information for how to write a nested element, write out the most derived class we can find
            } else {
                writeElement = delegate(object obj) {
                    if (null == obj) {
                        bitStream.Put(true);
                        return;
                    }
                    Write(obj, obj.GetType());
                };
            }
            return writeElement;
        }
        /// <summary>
        /// The count goes first, -1 for null, then each element through the delegate. Elements must
        /// share one exact runtime type, nulls excepted, or the write throws.
        /// </summary>
        public void Write(ICollection c) {
            int count = (c != null ? c.Count : -1);
            this.bitStream.PutIntCompressed(count);
            if (0 >= count) return;
            Type collectionType = c.GetType();
            WriteElementDelegate writeElement = this.GetWriteElement(collectionType);
            Type elementType = null;
            foreach (object element in c) {
                if (element != null) {
                    if (null != elementType) {
                        if (!element.GetType().Equals(elementType)) {
                            throw this.LogError("Collections must be homogenous. Element is {0}. Should be {1}", element.GetType(), elementType);
                        }
                    } else {
                        elementType = element.GetType();
                    }
                }
                writeElement(element);
            }
        }
        /// <summary>
        /// These overloads pass the Nullable type to Write(object, Type), so a value writes a clear
        /// bit then the value, and null writes one set bit: Write((int?)5) puts 0 then a compressed
        /// 5, and Write((int?)null) puts 1.
        /// </summary>
        public void Write(bool? b) {
            Write(b, typeof(bool?));
        }
        public void Write(byte? b) {
            Write(b, typeof(byte?));
        }
        public void Write(char? c) {
            Write(c, typeof(char?));
        }
        public void Write(double? d) {
            Write(d, typeof(double?));
        }
        public void Write(float? f) {
            Write(f, typeof(float?));
        }
        public void Write(int? l) {
            Write(l, typeof(int?));
        }
        public void Write(long? l) {
            Write(l, typeof(long?));
        }
        public void Write(short? s) {
            Write(s, typeof(short?));
        }
        #endregion
    }
    /// <summary>
    /// Gives each BitInput and BitOutput its own fresh bit stream and the date epoch that both
    /// sides count from.
    /// </summary>
    public class BitBase : GSFCommsObject {
        /// <summary>
        /// March 1 of year 1 at midnight; all encoded dates are offsets from it.
        /// </summary>
        static protected readonly DateTime Epoch = new DateTime(1, 3, 1, 0, 0, 0);
        protected GSFBitStream bitStream;
        public BitBase() {
            this.bitStream = new GSFBitStream();
        }
        protected bool IsCustomType(Type type) {
            return typeof(GSFIExternalizable).IsAssignableFrom(type);
        }
        static protected DateTime MillisecondsFromEpoch(double milliseconds) {
            return Epoch.AddMilliseconds(milliseconds);
        }
        /// <summary>
        /// The cast drops fractional milliseconds, truncating toward zero.
        /// </summary>
        static protected long GetMillisecondsSinceEpoch(DateTime date) {
            return (long)(date - Epoch).TotalMilliseconds;
        }
    }
}
