/*
 * Records one link between a player and an outside site: the site name, the site's own player id,
 * a token and a creation date. It moves the record through the protocol stream. The fields come
 * after the base members with nothing marking where each one ends, so both methods must keep the
 * same order.
 */
using System;
public class GSFPlayerExternalSite : MelsaVoObject
{
    public const string FACEBOOK = "facebook";
    public Nullable<DateTime> createDate;
    public GSFOID playerId;
    public string siteName;
    public string sitePlayerId;
    public string token;

    public GSFPlayerExternalSite()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.createDate);
        output.Write(this.playerId);
        output.Write(this.siteName);
        output.Write(this.sitePlayerId);
        output.Write(this.token);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.createDate = input.ReadUtcDate();
        this.playerId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.siteName = input.ReadString();
        this.sitePlayerId = input.ReadString();
        this.token = input.ReadString();
    }
}
