/*
 * Loads player settings by setting name. The request sends one string and the response returns a
 * list of player setting records, and each class appends its field after the base members on write
 * and reads it back in the same place.
 */
using System.Collections.Generic;

public class GSFLoadPlayerSettingsSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public string settingName;

		public GSFRequest( string settingName ) {
			this.settingName = settingName;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(settingName);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// Read as a plain string to match the string written by SerializeMembers; a different
			// reader here would misalign the stream.
			settingName = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerSetting> playerSettings;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(playerSettings);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			playerSettings = input.ReadObjectList<GSFPlayerSetting>();
		}
	}
}
