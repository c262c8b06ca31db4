/// <summary>
/// Sends an outfit identifier with two lists of inventory identifiers, old then new, and reads back
/// one boolean flag. Both lists go through the same list calls, so only their relative position
/// tells them apart on the wire.
/// </summary>
public class GSFReplaceOutfitItemsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerAvatarOutfitId;
		public System.Collections.Generic.List<GSFOID> oldInventoryIds;
		public System.Collections.Generic.List<GSFOID> newInventoryIds;

		public GSFRequest(GSFOID playerAvatarOutfitId, System.Collections.Generic.List<GSFOID> oldInventoryIds, System.Collections.Generic.List<GSFOID> newInventoryIds)
		{
			this.playerAvatarOutfitId = playerAvatarOutfitId;
			this.oldInventoryIds = oldInventoryIds;
			this.newInventoryIds = newInventoryIds;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerAvatarOutfitId);
			output.Write(oldInventoryIds);
			output.Write(newInventoryIds);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerAvatarOutfitId = (GSFOID)input.ReadObject(typeof(GSFOID));
			// Old is read before new; swapping these two reads would silently exchange the lists,
			// because both are List<GSFOID>.
			oldInventoryIds = input.ReadObjectList<GSFOID>();
			newInventoryIds = input.ReadObjectList<GSFOID>();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// Set only by DeserializeMembers on the receiving side; a freshly built response holds
		/// false.
		/// </summary>
		public bool isUpdated;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(isUpdated);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			isUpdated = input.ReadBool();
		}
	}
}
