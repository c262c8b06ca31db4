/// <summary>
/// A channel of the reliable datagram transport that GSFIRupCommHandler is told about.
/// </summary>
public class GSFRupChannel
{
}
