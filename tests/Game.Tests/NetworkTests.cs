using System.Collections.Generic;
using Xunit;

public class NetworkTests
{
	[Fact]
	public void OidPacksClassTypeServerAndNumberIntoOneLong()
	{
		// The zone id written as a long in TaskStepBuildings and as its parts in QAJumpToolsMenu.
		GSFOID zone = new GSFOID(4, 16, 0, 2421515);
		Assert.Equal(292733975781503755L, zone.ToLong());

		GSFOID read = new GSFOID(322570323318584371L);
		Assert.Equal(4, read.ObjectClass);
		Assert.Equal(122, read.ObjectType);
		Assert.Equal(0, read.Server);
		Assert.Equal(8172595L, read.ObjectNumber);
		Assert.Equal(-1L, new GSFOID(-1).ToLong());

		Dictionary<GSFOID, string> byId = new Dictionary<GSFOID, string>();
		byId[zone] = "spring";
		Assert.Equal("spring", byId[new GSFOID(292733975781503755L)]);
		Assert.True(zone == new GSFOID(zone));
	}

}
