/// <summary>
/// Messages for a call whose request packs five object IDs, a raw byte array and a list of item
/// IDs, and whose response returns a GSFPlayerVoted object and a canVote flag. Each message writes
/// base members before its own fields, and each Deserialize method reads the same fields in the
/// same order with the matching reader: ReadObject for IDs and objects, ReadByteArray for the state
/// bytes, ReadObjectList for the list and ReadBool for the flag.
/// </summary>
public class GSFCreatePlayerVotedSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID ownerID;
        public GSFOID instanceID;
        public GSFOID instanceTypeID;
        public byte[] instanceState;
        public System.Collections.Generic.List<GSFOID> itemList;
        public GSFOID voteTypeID;
        public GSFOID mimeTypeID;
        /// <summary>
        /// Stores every argument as given with no checks; the byte array and the list are kept by
        /// reference, not copied.
        /// </summary>
        public GSFRequest (GSFOID ownerID, GSFOID instanceID, GSFOID instanceTypeID, byte[] instanceState, System.Collections.Generic.List<GSFOID> itemList, GSFOID voteTypeID, GSFOID mimeTypeID) : base ()
        {
            this.ownerID = ownerID;
            this.instanceID = instanceID;
            this.instanceTypeID = instanceTypeID;
            this.instanceState = instanceState;
            this.itemList = itemList;
            this.voteTypeID = voteTypeID;
            this.mimeTypeID = mimeTypeID;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            // The five IDs surround the byte array and list; several fields share the GSFOID type,
            // so reordering only one side would still read but would swap IDs silently.
            output.Write (ownerID);
            output.Write (instanceID);
            output.Write (instanceTypeID);
            output.Write (instanceState);
            output.Write (itemList);
            output.Write (voteTypeID);
            output.Write (mimeTypeID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            ownerID = (GSFOID)input.ReadObject (typeof (GSFOID));
            instanceID = (GSFOID)input.ReadObject (typeof (GSFOID));
            instanceTypeID = (GSFOID)input.ReadObject (typeof (GSFOID));
            instanceState = input.ReadByteArray ();
            itemList = input.ReadObjectList<GSFOID> ();
            voteTypeID = (GSFOID)input.ReadObject (typeof (GSFOID));
            mimeTypeID = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFPlayerVoted playerVoted;
        public bool canVote;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (playerVoted);
            output.Write (canVote);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            playerVoted = (GSFPlayerVoted)input.ReadObject (typeof (GSFPlayerVoted));
            canVote = input.ReadBool ();
        }
    }
    public GSFCreatePlayerVotedSvc() {
    }
}
