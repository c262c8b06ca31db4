using System;

/// <summary>
/// Indicates an abuse report. This class is used for CS to respond to abuse tickets. 
/// 1) Response for CS to the GetAbuseRequestResponse
/// 2) Model class. Request to CS for LoadTickets 
/// </summary>
//
// This file is generated. It should not be edited.
//
public class GSFAbuseReport : MelsaVoObject {
    
    /// <summary>
    /// Identifies the player whom recieved the abuse. Used to help CrispUser know which player/email to send abuse response.
    /// </summary>
    public GSFOID playerID;
    
    /// <summary>
    /// Indiciates the subject line from the abuse form. Used for cs response email.
    /// </summary>
    public string subject;
    
    /// <summary>
    /// Indicates when the create date of an abuse ticket.
    /// </summary>
    public DateTime? createDate;
    
    /// <summary>
    /// Identifies the SessionLog entry that includes the chat text for an AbuseReport for inappropriate language
    /// </summary>
    public GSFOID sessionLogID;
    
    /// <summary>
    /// Indiciates the abuse message from the abuse form. Used for cs response email.
    /// </summary>
    public string details;
    
    /// <summary>
    /// Specifies the create date of the response ticket.
    /// </summary>
    public DateTime? respondDate;

    /// <summary>
    /// Indicates whether it is abuse or chat.
    /// </summary>
    public string status;
    
    /// <summary>
    /// Indiciates the reporting player ID from the abuse form. Used for cs response email.
    /// </summary>
    public GSFOID reportingPlayerID;
    
    /// <summary>
    /// Indicates wheter this is a chat report that is not abuse.
    /// </summary>
    public bool isChatReport;
    
    /// <summary>
    /// Identifies the reason for the abuse report.
    /// </summary>
    public GSFOID infractionTypeID;
    
    /// <summary>
    /// Writes the base members, then the ten report fields in declaration order. DeserializeMembers
    /// must read them back in this order.
    /// </summary>
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(playerID);
        output.Write(subject);
        // createDate and respondDate are nullable and go through the same date writer that
        // ReadUtcDate reads back.
        output.Write(createDate);
        output.Write(sessionLogID);
        output.Write(details);
        output.Write(respondDate);
        output.Write(status);
        output.Write(reportingPlayerID);
        output.Write(isChatReport);
        output.Write(infractionTypeID);
    }
    
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
        subject = input.ReadString();
        // Read as a UTC date. The value is nullable, so a missing date comes back as null.
        createDate = input.ReadUtcDate();
        sessionLogID = (GSFOID)input.ReadObject(typeof(GSFOID));
        details = input.ReadString();
        respondDate = input.ReadUtcDate();
        status = input.ReadString();
        reportingPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
        isChatReport = input.ReadBool();
        // infractionTypeID is the last field. Any field added later must be appended in both
        // methods at the same position.
        infractionTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
}
