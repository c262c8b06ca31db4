using System;
using System.Collections.Generic;

/// <summary>
/// This GSFLoginResp class contains all the attributes in the GSFLoginResp element
/// </summary>
public class GSFLoginResp : GSFClientService.GSFResponse
{
    #region member variables

    /// <summary>
    /// A value indicating the result of the request.
    /// Valid values include:
    /// 1 = OK
    /// 2 = Failed due to incorrect "Answer".  The AuthenticationQ field may also
    /// be populated.
    /// </summary>
    public int resultCode;

    /// <summary>
    /// A one-time-use authentication token that is used to perform
    /// the call to the Service.
    /// </summary>
    public string token;

    /// <summary>
    /// The player that was created/validated for this request.
    /// </summary>
    public GSFPlayerStats playerStats;

    /// <summary>
    /// The set of additional required account verifications
    /// that the player is being requested to verify.
    /// </summary>
    public List<GSFOID> accountVerifications;

    /// <summary>
    /// The list of up to 8 most recently received email messages
    /// for the player being authenticated.
    /// </summary>
    public List<GSFPlayerEmailMessage> messages;

    /// <summary>
    /// The asset pseudo-group containing all assets
    /// </summary>
    public GSFAssetCatalog assets;

    /// <summary>
    /// Days of the week.
    /// </summary>
    public List<GSFDayOfWeek> daysOfWeek;

    /// <summary>
    /// The number of unread messages in the player's GiftBox.
    /// </summary>
    public int giftBoxCount;
    
    /// <summary>
    /// The DateTime for farm being saved last time 
    /// </summary>
    public DateTime? fieldSavedDt;

    /// <summary>
    /// Holds -1 when the server sends no interstitial, and 0 or more otherwise.
    /// </summary>
    public int newlyAwardedInterstitialOrdinal;
    #endregion

    #region public functions
    /// <summary>
    /// Constructor
    /// </summary>
    public GSFLoginResp()
    {
    }

    /// <summary>
    /// Serializes the fields of this GSFGsMessage instance for transmitting.
    /// </summary>
    /// <param name="protocol">The type of protocol to serialize into.</param>
    /// <param name="output">The object to serialize into.</param>
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);

        // The members below are written only for SFSFMT. With any other protocol, only the base
        // fields are written.
        if (protocol == ProtocolType.SFSFMT)
        {

            output.Write(resultCode);
            output.Write(token);
            output.Write(playerStats);

            // Before each of these four optional members, a byte is written: 0 when the member is
            // null, or 1 when it is present and follows.
            output.Write((byte)(accountVerifications == null ? 0 : 1));
            if (accountVerifications != null)
            {
                output.Write(accountVerifications);
            }

            output.Write((byte)(messages == null ? 0 : 1));
            if (messages != null)
            {
                output.Write(messages);
            }

            output.Write((byte)(assets == null ? 0 : 1));
            if (assets != null)
            {
                output.Write(assets);
            }

            output.Write((byte)(daysOfWeek == null ? 0 : 1));
            if (daysOfWeek != null)
            {
                output.Write(daysOfWeek);
            }
            
            // The gift box count and saved date are written whether or not the optional members
            // above were present.
            output.Write(giftBoxCount);
            output.Write(fieldSavedDt);

            // A negative ordinal means there is no interstitial. The int flag 0 is written, and no
            // ordinal follows.
            if(newlyAwardedInterstitialOrdinal >= 0)
            {
                // Presence is marked by the int 1 followed by the ordinal. For example, ordinal 3
                // is written as 1 and then 3.
                output.Write(1);
                output.Write(newlyAwardedInterstitialOrdinal);
            }
            else
            {
                output.Write(0);
            }
        }
    }

    /// <summary>
    /// Deserializes the fields of this GSFGsMessage instance from the input object.
    /// </summary>
    /// <param name="protocol">The type of protocol to serialize into.</param>
    /// <param name="input">The object to deserialize from.</param>
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);

        // Reads happen only for SFSFMT, mirroring SerializeMembers. Otherwise the fields keep
        // their defaults.
        if (protocol == ProtocolType.SFSFMT)
        {
            resultCode = input.ReadInt();
            token = input.ReadString();
            playerStats = (GSFPlayerStats)input.ReadObject(typeof(GSFPlayerStats));

            accountVerifications = input.ReadObjectList<GSFOID>();

            messages = input.ReadObjectList<GSFPlayerEmailMessage>();

            assets = (GSFAssetCatalog)(input.ReadObject(typeof(GSFAssetCatalog)));

            daysOfWeek = input.ReadObjectList<GSFDayOfWeek>();

            giftBoxCount = input.ReadInt();

            fieldSavedDt = input.ReadUtcDate();

            // An int flag marks whether an ordinal follows. It is an int, not a byte.
            int hasNewlyAwardedInterstitial = input.ReadInt();
            // Only the value 1 means an ordinal follows. Any other value reads nothing more and
            // leaves the ordinal at -1.
            if (hasNewlyAwardedInterstitial == 1)
            {
                newlyAwardedInterstitialOrdinal = input.ReadInt();
            }
            else
            {
                // -1 is the same marker SerializeMembers treats as absent, so writing this
                // response again puts out the flag 0.
                newlyAwardedInterstitialOrdinal = -1;
            }

            // Logs every day entry in debug builds only. The loop reads daysOfWeek.Count, so it
            // needs that list to be non-null.
            if (HostSettings.BuildConfigIsDebug)
            {
                GsLog.AddLog("LoginResp:");
                for (int i = 0; i < daysOfWeek.Count; i++)
                {
                    GsLog.AddLog(daysOfWeek[i].ToString() + " " + daysOfWeek[i].dayName + " " + daysOfWeek[i].isActive + " " + daysOfWeek[i].day);
                }
            }
        }
    }
    #endregion
}
