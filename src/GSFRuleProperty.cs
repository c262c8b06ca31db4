/*
 * Serializes a tree of rule properties: two identifiers, two string lists, two UTC times, a
 * string-to-string property map and named groups of child rule properties. childrenGroup maps each
 * key to a list of GSFRuleProperty, so reading it recurses into this class for every child.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GSFRuleProperty : GSFTransportObject {
	public GSFOID ID;
	public GSFOID parentID;
	public List<String> components;
	public List<String> parentComponents;
	public Nullable<DateTime> createTime;
	public Nullable<DateTime> modifiedTime;
	public Dictionary<String, String> properties;
	public Dictionary<String, List<GSFRuleProperty>> childrenGroup;

	public GSFRuleProperty(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.ID);
		output.Write(this.parentID);
		output.Write(this.components);
		output.Write(this.parentComponents);
		output.Write(this.createTime);
		output.Write(this.modifiedTime);
		output.Write(this.properties);
		output.Write(this.childrenGroup);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.ID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.parentID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.components = input.ReadObjectList<String>();
		this.parentComponents = input.ReadObjectList<String>();
		this.createTime = input.ReadUtcDate();
		this.modifiedTime = input.ReadUtcDate();
		this.properties = input.ReadObjectDictionary<String>();
		// Both dictionaries are read with ReadObjectDictionary given only the value type; the
		// string keys come from the declared field types.
		this.childrenGroup = input.ReadObjectDictionary<List<GSFRuleProperty>>();
	}
}
