global using ProtocolType = GSFIProtocol.ProtocolType;

/// <summary>
/// Shared base of GSFIProtocolInput and GSFIProtocolOutput, so that ProtocolType,
/// GSFIProtocolInput.ProtocolType and GSFIProtocolOutput.ProtocolType name one enum. BIN_PROTOCOL
/// is the bit protocol under its other name.
/// </summary>
public interface GSFIProtocol
{
	public enum ProtocolType
	{
		Bit,
		SFSFMT,
		BIN_PROTOCOL = Bit
	}
}
