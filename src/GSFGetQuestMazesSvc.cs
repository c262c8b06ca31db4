/*
 * Request and response messages for looking up quest mazes. The request sends one criteria object
 * after its base members. The response reads back a list of mazes in the same base-first order.
 */
using System.Collections.Generic;

public class GSFGetQuestMazesSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    /// <summary>
    /// Sent as a single object through Write. It is read back with ReadObject typed as
    /// GSFQuestMazeCriteria.
    /// </summary>
    public GSFQuestMazeCriteria searchCriteria;

    public GSFRequest(GSFQuestMazeCriteria searchCriteria)
    {
      this.searchCriteria = searchCriteria;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(searchCriteria);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      // The read uses the same type the field is declared with, so the cast matches whatever
      // ReadObject built for that type.
      searchCriteria = (GSFQuestMazeCriteria)input.ReadObject(typeof(GSFQuestMazeCriteria));
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    public System.Collections.Generic.List<GSFSystemMaze> mazes;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(mazes);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      mazes = input.ReadObjectList<GSFSystemMaze>();
    }
  }
}
