/*
 * Defines a request and response that each carry one field of many wire kinds: fixed-size numbers,
 * a char, a bool, strings, byte and int arrays, an object ID, a nullable UTC date, dictionaries of
 * values, objects and string lists, value and object lists, and a nullable enum. Each class writes
 * its base members and then its own fields in SerializeMembers, and reads them back in
 * DeserializeMembers in the same order. The response declares the same fields in the same wire
 * order as the request. GSFCollectionElement is the element type of the object map and object
 * list, and GSFFruit is the enum behind fruitEnum.
 */
using System.Collections.Generic;
using System;

//
// This file is generated. It should not be edited.
//
public class GSFTestSvc : MelsaVoService {
    /// <summary>
    /// Each field maps to one position in the serialized stream, so declaration order, write order
    /// and read order must stay in step; adding a field means adding it at the same point in all
    /// three.
    /// </summary>
    public class GSFRequest : MelsaVoService.GSFRequest {
        public byte int8;
        public short int16;
        public int int32;
        public long int64;
        public float float32;
        public double float64;
        public string str;
        public byte[] int8Array;
        public int[] int32Array;
        public char chr;
        public bool b;
        public GSFOID oid;
        public DateTime? cts;
        public Dictionary<string, int> valueMap;
        public Dictionary<string, GSFTestSvc.GSFCollectionElement> objectMap;
        public Dictionary<string, List<string>> listMap;
        public List<int> valueList;
        public List<GSFTestSvc.GSFCollectionElement> objectList;
        public GSFTestSvc.GSFFruit? fruitEnum;
        public string bigString;
        
        /// <summary>
        /// Stores every argument as given, with no checks or copies, so the request holds the same
        /// array, list and dictionary instances the caller passed in.
        /// </summary>
        public GSFRequest(
            byte int8,
            short int16,
            int int32,
            long int64,
            float float32,
            double float64,
            string str,
            byte[] int8Array,
            int[] int32Array,
            char chr,
            bool b,
            GSFOID oid,
            DateTime? cts,
            Dictionary<string, int> valueMap,
            Dictionary<string, GSFTestSvc.GSFCollectionElement> objectMap,
            Dictionary<string, List<string>> listMap,
            List<int> valueList,
            List<GSFTestSvc.GSFCollectionElement> objectList,
            GSFTestSvc.GSFFruit? fruitEnum,
            string bigString) {
            this.int8 = int8;
            this.int16 = int16;
            this.int32 = int32;
            this.int64 = int64;
            this.float32 = float32;
            this.float64 = float64;
            this.str = str;
            this.int8Array = int8Array;
            this.int32Array = int32Array;
            this.chr = chr;
            this.b = b;
            this.oid = oid;
            this.cts = cts;
            this.valueMap = valueMap;
            this.objectMap = objectMap;
            this.listMap = listMap;
            this.valueList = valueList;
            this.objectList = objectList;
            this.fruitEnum = fruitEnum;
            this.bigString = bigString;
        }
        
        /// <summary>
        /// Calls the base class first so its members lead the stream, then writes the fields in
        /// declaration order; DeserializeMembers below depends on this exact sequence.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(int8);
            output.Write(int16);
            output.Write(int32);
            output.Write(int64);
            output.Write(float32);
            output.Write(float64);
            output.Write(str);
            output.Write(int8Array);
            output.Write(int32Array);
            output.Write(chr);
            output.Write(b);
            output.Write(oid);
            output.Write(cts);
            output.Write(valueMap);
            output.Write(objectMap);
            output.Write(listMap);
            output.Write(valueList);
            output.Write(objectList);
            // The nullable enum is written together with its enum type rather than by value alone,
            // which is what lets the reader restore it with ReadEnum on that same type.
            output.Write(fruitEnum, typeof(GSFTestSvc.GSFFruit));
            output.Write(bigString);
        }
        
        /// <summary>
        /// Each Read call consumes the next value in the stream, so moving or skipping one line
        /// shifts every later field and leaves them with misread values.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            int8 = input.ReadByte();
            int16 = input.ReadShort();
            int32 = input.ReadInt();
            int64 = input.ReadLong();
            float32 = input.ReadFloat();
            float64 = input.ReadDouble();
            str = input.ReadString();
            int8Array = input.ReadByteArray();
            int32Array = input.ReadIntArray();
            chr = input.ReadChar();
            b = input.ReadBool();
            oid = (GSFOID)input.ReadObject(typeof(GSFOID));
            cts = input.ReadUtcDate();
            valueMap = input.ReadValueDictionary<int>();
            objectMap = input.ReadObjectDictionary<GSFTestSvc.GSFCollectionElement>();
            listMap = input.ReadObjectDictionary<List<string>>();
            // ReadValueList returns untyped objects, so each one is unboxed into a new List<int>;
            // an element that is not a boxed int throws InvalidCastException, and an empty wire
            // list gives an empty list rather than null.
            List<int> valueListTemp = new List<int>();
            foreach(object val in input.ReadValueList(typeof(int))) {
                valueListTemp.Add((int)val);
            }
            valueList = valueListTemp;
            objectList = input.ReadObjectList<GSFTestSvc.GSFCollectionElement>();
            // The cast to the nullable enum keeps fruitEnum null when it was null on the sending
            // side.
            fruitEnum = (GSFTestSvc.GSFFruit?)input.ReadEnum(typeof(GSFTestSvc.GSFFruit));
            bigString = input.ReadString();
        }
    }
    
    /// <summary>
    /// Declares no constructor, so its fields keep their C# defaults (zero, false, null) until
    /// DeserializeMembers fills them or a caller sets them.
    /// </summary>
    public class GSFResponse : MelsaVoService.GSFResponse {
        public byte int8;
        public short int16;
        public int int32;
        public long int64;
        public float float32;
        public double float64;
        public string str;
        public byte[] int8Array;
        public int[] int32Array;
        public char chr;
        public bool b;
        public GSFOID oid;
        public DateTime? cts;
        public Dictionary<string, int> valueMap;
        public Dictionary<string, GSFTestSvc.GSFCollectionElement> objectMap;
        public Dictionary<string, List<string>> listMap;
        public List<int> valueList;
        public List<GSFTestSvc.GSFCollectionElement> objectList;
        public GSFTestSvc.GSFFruit? fruitEnum;
        public string bigString;
        
        /// <summary>
        /// Uses the same field order as the request's SerializeMembers, so a request and a response
        /// holding the same values produce the same field sequence after their base members.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(int8);
            output.Write(int16);
            output.Write(int32);
            output.Write(int64);
            output.Write(float32);
            output.Write(float64);
            output.Write(str);
            output.Write(int8Array);
            output.Write(int32Array);
            output.Write(chr);
            output.Write(b);
            output.Write(oid);
            output.Write(cts);
            output.Write(valueMap);
            output.Write(objectMap);
            output.Write(listMap);
            output.Write(valueList);
            output.Write(objectList);
            output.Write(fruitEnum, typeof(GSFTestSvc.GSFFruit));
            output.Write(bigString);
        }
        
        /// <summary>
        /// Must read in exactly the order written in the method above; its value list step unboxes
        /// each element the same way the request does.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            int8 = input.ReadByte();
            int16 = input.ReadShort();
            int32 = input.ReadInt();
            int64 = input.ReadLong();
            float32 = input.ReadFloat();
            float64 = input.ReadDouble();
            str = input.ReadString();
            int8Array = input.ReadByteArray();
            int32Array = input.ReadIntArray();
            chr = input.ReadChar();
            b = input.ReadBool();
            oid = (GSFOID)input.ReadObject(typeof(GSFOID));
            cts = input.ReadUtcDate();
            valueMap = input.ReadValueDictionary<int>();
            objectMap = input.ReadObjectDictionary<GSFTestSvc.GSFCollectionElement>();
            listMap = input.ReadObjectDictionary<List<string>>();
            List<int> valueListTemp = new List<int>();
            foreach(object val in input.ReadValueList(typeof(int))) {
                valueListTemp.Add((int)val);
            }
            valueList = valueListTemp;
            objectList = input.ReadObjectList<GSFTestSvc.GSFCollectionElement>();
            fruitEnum = (GSFTestSvc.GSFFruit?)input.ReadEnum(typeof(GSFTestSvc.GSFFruit));
            bigString = input.ReadString();
        }
    }
    
    /// <summary>
    /// Holds a single int written after its base members, and serves as the value type of objectMap
    /// and the element type of objectList.
    /// </summary>
    public class GSFCollectionElement : GSFTransportObject {
        public int value;
        
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(value);
        }
        
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            value = input.ReadInt();
        }
    }
    
    /// <summary>
    /// With no explicit values, C# numbers these members 0, 1, 2 and 3 in declaration order, so
    /// inserting or reordering members changes the number behind every member after that point.
    /// </summary>
    public enum GSFFruit {
        APPLE,
        ORANGE,
        BANANA,
        TANGERINE,
    }
}
