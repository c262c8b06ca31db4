/*
 * Defines the messages for a call that returns a list of language and locale pairs. Both nested
 * classes derive from GSFService types, not from GSFClientService ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GSFGetLangLocaleSvc : GSFClientService
{
		/// <summary>
		/// Has no serialization override, so only the base members of GSFService.GSFRequest are
		/// written.
		/// </summary>
		public class GSFRequest : GSFService.GSFRequest
		{
				public GSFRequest ()
				{
				}
		}
		
		public class GSFResponse : GSFService.GSFResponse
		{
				public List<GSFLangLocalePair> langLocales;
			
				public GSFResponse ()
				{
			
				}
			
				public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
				{
						base.SerializeMembers (protocol, output);
						output.Write (langLocales);
				}
			
				public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
				{
						base.DeserializeMembers (protocol, input);
						langLocales = input.ReadObjectList<GSFLangLocalePair> ();
				}
		}

}
