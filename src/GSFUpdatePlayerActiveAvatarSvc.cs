 
/// <summary>
/// Client side Stub for service: UpdatePlayerActiveAvatarSvc
/// </summary>
public class GSFUpdatePlayerActiveAvatarSvc : GSFClientService
{
	public GSFUpdatePlayerActiveAvatarSvc() {}

    /// <summary>
    /// Request carrying the GSFOID of the avatar to select, written after the base request members.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerAvatarId;

        public GSFRequest(GSFOID playerAvatarId)
        {
            this.playerAvatarId = playerAvatarId;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerAvatarId);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            this.playerAvatarId = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// Response that returns a full GSFPlayerAvatar object instead of a flag, written after the
    /// base response members.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFPlayerAvatar activePlayerAvatar;
        public GSFResponse() {}
        
        public override void SerializeMembers(         
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // The avatar object is passed to the general Write, and DeserializeMembers reads it
            // back through ReadObject with the GSFPlayerAvatar type.
            output.Write(this.activePlayerAvatar);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // The type argument tells ReadObject what to build, and the cast then assigns the
            // result to the typed field. A change to the field's type must update both the typeof
            // and the cast.
            this.activePlayerAvatar = (GSFPlayerAvatar)input.ReadObject(typeof(GSFPlayerAvatar));
        }
    }
}
