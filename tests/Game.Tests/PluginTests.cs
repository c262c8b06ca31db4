using SimpleJSON;
using Xunit;

public class PluginTests
{
	[Fact]
	public void JsonParseReadsNestedObjectBackThroughJsonNode()
	{
		// The shape the page hands to UIManager.recieveFromFacebook: the response is JSON text in a string.
		JSONNode n = JSON.Parse("{\"msgType\":\"getPictureUrl\",\"response\":\"{\\\"userId\\\":\\\"42\\\",\\\"data\\\":{\\\"url\\\":\\\"http://127.0.0.1/p.png\\\",\\\"error_code\\\":\\\"7\\\"}}\"}");

		Assert.Equal("getPictureUrl", (string)n["msgType"]);
		JSONNode resp = JSON.Parse(n["response"]);
		JSONNode data = resp["data"];
		Assert.Equal("42", (string)resp["userId"]);
		Assert.Equal("http://127.0.0.1/p.png", (string)data["url"]);
		Assert.Equal(7, data["error_code"].AsInt);
		Assert.Null(resp["error_code"]);
		Assert.Equal("{\"url\":\"http://127.0.0.1/p.png\",\"error_code\":\"7\"}", data.ToString());
	}
}
