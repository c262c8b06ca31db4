#if RELEASE
using System;

public class GSFErrorMessage : GSFMessage {
	
	public GSFErrorMessage (MessageHeader header) : base(header) {}

	public override string ToString () {
		return String.Format ("ErrorMessage(header={0})", header);
	}
}
#endif
