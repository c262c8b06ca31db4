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

public class TweenTests
{
	[Fact]
	public void FishJumpsUpFlipsAndComesBackDownThroughItsTweenCallbacks()
	{
		UnityEngine.PlayerLoop.Reset();
		UnityEngine.PlayerLoop.FrameDelta = 0.05f;
		Fish fish = new UnityEngine.GameObject("fish").AddComponent<Fish>();
		fish.jumpHeightRange = new UnityEngine.Vector2(4f, 4f);
		fish.jumpLength = 0.5f;

		System.Collections.Generic.List<float> heights = new System.Collections.Generic.List<float>();
		bool upsideDownAtTop = false;
		for (int i = 0; i < 50; i++)
		{
			UnityEngine.PlayerLoop.Frame();
			heights.Add(fish.transform.position.y);
			upsideDownAtTop |= fish.transform.position.y == 4f && (fish.transform.rotation * UnityEngine.Vector3.up).y < -0.99f;
		}

		// Waits its second, rises over the tween's frames to the top, flips there (JumpUpComplete), then
		// comes back down (SpinComplete) to where it started.
		int top = heights.IndexOf(4f);
		Assert.InRange(top, 20, 35);
		Assert.InRange(heights[top - 5], 0.5f, 3.9f);
		Assert.True(upsideDownAtTop);
		Assert.True(heights.IndexOf(0f, top) > top);
	}
}
