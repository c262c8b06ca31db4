/*
 * A subclass of MelsaVoObject that adds nothing beyond an empty constructor.
 */
using System.Data.Common;

public class GSFSlot : MelsaVoObject
{
	public GSFSlot() 
	{
	}
}
