/*
 * Writes a mix of bits, compressed ints and longs, a byte and a short into one bit stream, flips
 * it, and reads the same stream back. The read calls must follow the exact write order.
 */
using Xunit;

public class ProtocolTests
{
	[Fact]
	public void BitStreamWritesAndReadsBackMixedFields()
	{
		GSFBitStream output = new GSFBitStream();
		output.Put(true);
		output.PutIntCompressed(573);
		output.PutLongCompressed(-72057594037927936L);
		output.PutByte(0xA5);
		output.Put(false);
		output.PutShort(-2);
		output.Flip();

		GSFBitStream input = output;
		Assert.True(input.Get());
		Assert.Equal(573, input.GetIntCompressed());
		Assert.Equal(-72057594037927936L, input.GetLongCompressed());
		Assert.Equal((byte)0xA5, input.GetByte());
		Assert.False(input.Get());
		Assert.Equal((short)-2, input.GetShort());
	}
}
