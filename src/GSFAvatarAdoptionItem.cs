/// <summary>
/// Carries one avatar adoption record: a default flag, the avatar and adopted object ids, and two
/// integer type codes. SerializeMembers writes the base members and then these five fields, and
/// DeserializeMembers reads them back in exactly that order. Any added field must go into both
/// methods at the same position.
/// </summary>
public class GSFAvatarAdoptionItem : MelsaVoObject {
    public bool isDefault;
    public GSFOID avatarId;
    public GSFOID adoptionObjId;
    public int adoptionObjType;
    public int objectTypeNumber;
    public GSFAvatarAdoptionItem() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(isDefault);
        output.Write(avatarId);
        output.Write(adoptionObjId);
        output.Write(adoptionObjType);
        output.Write(objectTypeNumber);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        isDefault = input.ReadBool();
        avatarId = (GSFOID)input.ReadObject(typeof(GSFOID));
        adoptionObjId = (GSFOID)input.ReadObject(typeof(GSFOID));
        adoptionObjType = input.ReadInt();
        objectTypeNumber = input.ReadInt();
    }
}
