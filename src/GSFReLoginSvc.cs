/*
 * Holds a session ID, a long conversation ID and a login name. Unlike the other services here, its
 * request and response derive from GSFUserService's nested classes while the outer class still
 * derives from GSFClientService. As a result, the members written first come from
 * GSFUserService.GSFRequest.
 */
#pragma warning disable 108, 114

public class GSFReLoginSvc : GSFClientService
{
	public GSFReLoginSvc() {}

#region Service classes

public class GSFRequest : GSFUserService.GSFRequest
{
	public GSFOID  sessionId;
	public long originalConversationId;
	public string loginName;

	public GSFRequest(GSFOID  sessionId, long originalConversationId, string loginName)
	{
		this.sessionId = sessionId;
		this.originalConversationId = originalConversationId;
		this.loginName = loginName;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(sessionId);
		output.Write(originalConversationId);
		output.Write(loginName);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		sessionId = (GSFOID)input.ReadObject(typeof(GSFOID));
		originalConversationId = input.ReadLong();
		loginName = input.ReadString();
	}
}

public class GSFResponse : GSFUserService.GSFResponse
{

	public GSFResponse() {}
}
#endregion
}
