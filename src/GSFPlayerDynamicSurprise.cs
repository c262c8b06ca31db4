/*
 * Records a dynamic surprise for a player in a zone together with its creation date, serialized
 * after the base members in the order createDate, zoneId, playerId, dynamicSurprise.
 */
using System;

public class GSFPlayerDynamicSurprise : MelsaVoObject
{
    public DateTime? createDate;
    public GSFOID zoneId;
    public GSFOID playerId;
    public GSFDynamicSurprise dynamicSurprise;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (createDate);
        output.Write (zoneId);
        output.Write (playerId);
        output.Write (dynamicSurprise);
    }
    /// <summary>
    /// Reads the date first and the nested surprise object last, exactly as SerializeMembers writes
    /// them; changing either side alone breaks the stream.
    /// </summary>
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        createDate = input.ReadUtcDate ();
        zoneId = (GSFOID)input.ReadObject (typeof(GSFOID));
        playerId = (GSFOID)input.ReadObject (typeof(GSFOID));
        dynamicSurprise = (GSFDynamicSurprise)input.ReadObject (typeof(GSFDynamicSurprise));
    }
}
