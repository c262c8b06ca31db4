/*
 * Records one player's result for a week, with whether the week was completed and whether a prize
 * was won. The record is serialized after the base members.
 */
using System;
public class GSFPlayerWeeklyAward : MelsaVoObject
{
    public GSFOID playerId;
    public Nullable<int> week;
    public bool completedWeek;
    public bool wonPrize;

    public GSFPlayerWeeklyAward()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.playerId);
        output.Write(this.week);
        output.Write(this.completedWeek);
        output.Write(this.wonPrize);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.playerId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        // week is a nullable int, so it is read through ReadObject with typeof(Nullable<int>). A
        // null object casts to a week with no value.
        this.week = ((Nullable<int>)input.ReadObject(typeof(Nullable<int>)));
        this.completedWeek = input.ReadBool();
        this.wonPrize = input.ReadBool();
    }
}
