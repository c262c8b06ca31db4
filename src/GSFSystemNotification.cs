/*
 * Serializes a timed notification asset: an identifier, optional start and end times, interval and
 * group filter strings, and a chat flag, in that order after the asset container's members.
 */
using System;

public class GSFSystemNotification : GSFAssetContainer {
	public GSFOID notificationID;
	public Nullable<DateTime> startTime;
	public Nullable<DateTime> endTime;
	/// <summary>
	/// interval is carried as free text; nothing in this class parses it.
	/// </summary>
	public String interval;
	public String groupFilter;
	public bool isChat;

	public GSFSystemNotification(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.notificationID);
		output.Write(this.startTime);
		output.Write(this.endTime);
		output.Write(this.interval);
		output.Write(this.groupFilter);
		output.Write(this.isChat);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.notificationID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.startTime = input.ReadUtcDate();
		this.endTime = input.ReadUtcDate();
		this.interval = input.ReadString();
		this.groupFilter = input.ReadString();
		this.isChat = input.ReadBool();
	}
}
