/*
 * Development client service that sends one SQL statement as a string and gets rows back as a list
 * of strings. The request and the response each write their field after the base members and read
 * it back in the same order.
 */
using UnityEngine;
using System.Collections.Generic;


public class SqlRequestResponceSvcDevelopment : GSFClientService {


	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string sqlStatement;
		
		public GSFRequest(string sqlStatement): base() 
		{
			this.sqlStatement = sqlStatement;
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers(protocol, output);
			output.Write(sqlStatement);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers(protocol, input);
			sqlStatement = input.ReadString();
		}	
	}

	public class GSFResponse : GSFClientService.GSFResponse 
	{
		/// <summary>
		/// The constructor leaves this null; only DeserializeMembers fills it here.
		/// </summary>
		public List<string> rs;
		
		public GSFResponse()
		{
	    	
		}	

	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output )
	 	{
			base.SerializeMembers(protocol, output);
			output.Write(rs);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input )
	 	{
			base.DeserializeMembers(protocol, input);
			rs = input.ReadObjectList<string>();
		}	
	}
}
