/// <summary>
/// Carries a snapshot of the client environment: several descriptive strings, the user's local
/// time, a UTC offset and an IP address string. The fields are written and read in one fixed order.
/// </summary>
public class GSFClientEnvironmentData : GSFTransportObject {
    public string unityVersion;
    public string userAgent;
    public string screenResolution;
    public string machineOs;
    public System.Nullable<System.DateTime> userTime;
    public int utcOffsetInMinutes;
    public string ipAddress;
    public GSFClientEnvironmentData() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(unityVersion);
        output.Write(userAgent);
        output.Write(screenResolution);
        output.Write(machineOs);
        output.Write(userTime);
        output.Write(utcOffsetInMinutes);
        output.Write(ipAddress);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        unityVersion = input.ReadString();
        userAgent = input.ReadString();
        screenResolution = input.ReadString();
        machineOs = input.ReadString();
        // userTime is nullable and read with ReadUtcDate. utcOffsetInMinutes follows as a plain
        // int counted in minutes, so a 90-minute offset is stored as 90.
        userTime = input.ReadUtcDate();
        utcOffsetInMinutes = input.ReadInt();
        ipAddress = input.ReadString();
    }
}
