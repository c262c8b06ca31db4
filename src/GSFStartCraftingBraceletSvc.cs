/*
 * Sends a bracelet recipe ID and a list of GSFBraceletCraftableObject attachment entries, and
 * receives a single game ID. Each side writes its fields after the base members and reads them
 * back in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

/// <summary>
/// Start crafting a bracelet
/// </summary>
public class GSFStartCraftingBraceletSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID braceletRecipeID;
		public List<GSFBraceletCraftableObject> attachmentRecipes;

		public GSFRequest(GSFOID braceletRecipeID, List<GSFBraceletCraftableObject> attachmentRecipes)
		{
			this.braceletRecipeID = braceletRecipeID;
			this.attachmentRecipes = attachmentRecipes;
		}

		/// <summary>
		/// The recipe ID is written before the list. DeserializeMembers reads a GSFOID and then a
		/// GSFBraceletCraftableObject list, so changing only one method's order would misread the
		/// stream.
		/// </summary>
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(braceletRecipeID);
			output.Write(attachmentRecipes);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			braceletRecipeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			attachmentRecipes = input.ReadObjectList<GSFBraceletCraftableObject>();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFOID gameID;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(gameID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			gameID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}
