/*
 * Fetches a captcha. The request has no fields beyond its base and does not override
 * serialization, while the response reads one captcha object after its base fields.
 */
using UnityEngine;

public class GSFNextCaptchaSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFRequest()
			: base()
		{
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFCaptcha captcha;
		
		public GSFResponse()
			: base()
		{
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(captcha);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			captcha = (GSFCaptcha)input.ReadObject(typeof(GSFCaptcha));
		}
	}
	
}
