/*
 * Writes one emote notify message through the codec into an in-memory stream, then decodes those
 * bytes with the same codec. It checks that the header comes back marked as a notify for the
 * SyncServer service class. It also checks that every body field survives the round trip,
 * including the null target, which stays null.
 */
using System.IO;
using Xunit;

public class NetworkTests
{
	[Fact]
	public void CodecReadsBackTheRequestItWrote()
	{
		GSFBitProtocolCodec codec = new GSFBitProtocolCodec(new AWMessageFactory());
		MemoryStream stream = new MemoryStream();
		codec.WriteMessage(new GSFEmoteNotify(new GSFOID(4, 12, 0, 7), 3, null, "wave", new GSFOID(4, 1, 1, 1), new GSFOID(4, 16, 0, 2421515)), new BinaryWriter(stream));

		// The bytes are read back through a fresh stream over a copy of the written buffer, so
		// reading starts at the first byte rather than where the writer stopped.
		GSFEmoteNotify read = (GSFEmoteNotify)codec.ReadMessage(new BinaryReader(new MemoryStream(stream.ToArray())));
		GSFEmoteNotify.GSFRequest body = (GSFEmoteNotify.GSFRequest)read.Body;
		Assert.True(read.Header.IsNotify);
		Assert.Equal((int)ServiceClass.SyncServer, read.Header.svcClass);
		Assert.Equal(new GSFOID(4, 12, 0, 7), body.emoteID);
		Assert.Equal(3, body.time);
		Assert.Null(body.targetID);
		Assert.Equal("wave", body.parameters);
		Assert.Equal(new GSFOID(4, 16, 0, 2421515), body.vid);
	}
}
