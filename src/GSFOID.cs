using System;

/// <summary>
/// Object id: class, type and server in the three high bytes of a long and the object number in
/// the low 40 bits, e.g. (4, 16, 0, 2421515) is 292733975781503755. Ids with the same long are
/// equal, so an id can key a dictionary. Its text is "OID=4-16-0-2421515": a placed item's object
/// is named so, and the builder finds the whole item by that prefix (MouseState.cs:79, FootPrint.cs:757).
/// </summary>
public class GSFOID
{
	private const long NUMBER_MASK = 0xFFFFFFFFFFL;

	private byte mObjectClass;
	private byte mObjectType;
	private byte mServer;
	private long mObjectNumber;

	public GSFOID()
	{
	}

	public GSFOID(long oid)
	{
		Set(oid);
	}

	public GSFOID(GSFOID oid)
	{
		Set(oid.ToLong());
	}

	public GSFOID(byte objectClass, byte objectType, byte server, long objectNumber)
	{
		mObjectClass = objectClass;
		mObjectType = objectType;
		mServer = server;
		mObjectNumber = objectNumber & NUMBER_MASK;
	}

	public byte ObjectClass
	{
		get { return mObjectClass; }
	}

	public byte ObjectType
	{
		get { return mObjectType; }
	}

	public byte Server
	{
		get { return mServer; }
	}

	public long ObjectNumber
	{
		get { return mObjectNumber; }
	}

	public void Set(long oid)
	{
		mObjectClass = (byte)(oid >> 56);
		mObjectType = (byte)(oid >> 48);
		mServer = (byte)(oid >> 40);
		mObjectNumber = oid & NUMBER_MASK;
	}

	public long ToLong()
	{
		return ((long)mObjectClass << 56) | ((long)mObjectType << 48) | ((long)mServer << 40) | mObjectNumber;
	}

	public override bool Equals(object obj)
	{
		GSFOID other = obj as GSFOID;
		return other != null && other.ToLong() == ToLong();
	}

	public override int GetHashCode()
	{
		return ToLong().GetHashCode();
	}

	public static bool operator ==(GSFOID a, GSFOID b)
	{
		if (ReferenceEquals(a, b))
		{
			return true;
		}
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
		{
			return false;
		}
		return a.ToLong() == b.ToLong();
	}

	public static bool operator !=(GSFOID a, GSFOID b)
	{
		return !(a == b);
	}

	public override string ToString()
	{
		return "OID=" + mObjectClass + "-" + mObjectType + "-" + mServer + "-" + mObjectNumber;
	}
}
