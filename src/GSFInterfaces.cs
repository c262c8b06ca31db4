/*
 * Declares the contracts for messaging over a binary protocol. A codec writes and reads length
 * prefixes and whole GSFMessage objects on BinaryWriter and BinaryReader, and creates the matching
 * input and output objects. Externalizable types write their own members through the output and
 * read them back through the input, in the same order, with a follow-up hook once reading ends. A
 * transport opens a host and port, sends a message together with its encoded bytes, and receives
 * into a buffer, while a comm handler gets connect, receive and error callbacks for a channel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public interface GSFIExecutable
{
	void Execute(GSFSession session);
}

public interface GSFIExternalizable
{
	void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output);
	void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input);
	/// <summary>
	/// Takes the protocol again, so any step after reading can depend on which protocol was used to
	/// decode the members.
	/// </summary>
	void OnDeserialized(ProtocolType protocol);
}

public interface GSFIProtocolCodec
{
	ProtocolType Protocol { get; }

	void WriteLength(uint length, BinaryWriter writer);
	bool CheckHasLength(BinaryReader reader, int length);
	/// <summary>
	/// Reports through the out parameter how many bytes the length field took, separately from the
	/// returned length, so a caller can skip past the prefix.
	/// </summary>
	int ReadLength(BinaryReader reader, int bytesAvailable, out int numBytes);
	void WriteMessage(GSFMessage obj, BinaryWriter writer);
	GSFMessage ReadMessage(BinaryReader reader);
	GSFIProtocolInput CreateInput();
	GSFIProtocolOutput CreateOutput();
}

public interface GSFIProtocolInput : GSFIProtocol
{
	BinaryReader InputReader { get; set; }

	object ReadObject(Type type);
	bool ReadBool();
	byte ReadByte();
	byte[] ReadByteArray();
	char ReadChar();
	double ReadDouble();
	object ReadEnum(Type type);
	float ReadFloat();
	int ReadInt();
	int[] ReadIntArray();
	long ReadLong();
	GSFOID ReadOID();
	short ReadShort();
	string ReadString();
	DateTime? ReadUtcDate();
	/// <summary>
	/// The struct constraint limits this to value types such as int or bool. ReadObjectDictionary
	/// below takes reference types only, so the caller picks the method by the kind of T.
	/// </summary>
	Dictionary<string, T> ReadValueDictionary<T>() where T : struct;
	Dictionary<string, T> ReadObjectDictionary<T>() where T : class;
	List<object> ReadValueList(Type type);
	List<T> ReadObjectList<T>() where T : class;
}

public interface GSFIProtocolOutput : GSFIProtocol
{
	BinaryWriter OutputWriter { get; set; }

	/// <summary>
	/// The overload is chosen by the argument's compile-time type. An int held in an object
	/// variable goes here, not to Write(int).
	/// </summary>
	void Write(object obj);
	void Write(object obj, Type type);
	void CommitToWriter();
	void Write(GSFIExternalizable o);
	void Write(string s);
	void Write(byte[] values);
	void Write(int[] values);
	void Write(double d);
	/// <summary>
	/// Pairs with ReadUtcDate, which also returns a nullable DateTime, so a null date can be
	/// written and read back.
	/// </summary>
	void Write(DateTime? d);
	void Write(IDictionary map);
	void Write(ICollection c);
	void Write(GSFOID oid);
	void Write(long l);
	void Write(int i);
	void Write(char c);
	void Write(bool b);
	void Write(float f);
	void Write(short s);
	void Write(byte b);
	void Write(Enum e);
	/// <summary>
	/// For a plain int argument the compiler prefers Write(int) over Write(int?) as the exact
	/// match. A bare null literal fits several of these overloads and cannot be resolved without a
	/// cast.
	/// </summary>
	void Write(bool? b);
	void Write(byte? b);
	void Write(char? c);
	void Write(double? d);
	void Write(float? f);
	void Write(int? l);
	void Write(long? l);
	void Write(short? s);
}

public interface GSFIRupCommHandler
{
	void OnConnect(GSFRupChannel channel);
	void OnConnectError(GSFRupChannel channel, Exception e);
	void OnDisconnect(GSFRupChannel channel);
	void OnDisconectError(GSFRupChannel channel, Exception e);
	void onSendError(GSFRupChannel channel, Exception e);
	void OnReceive(GSFRupChannel channel, byte[] messageBytes);
	void OnReceiveError(GSFRupChannel channel, Exception e);
}

public interface GSFITransport
{
	bool Open(string host, int port);
	void HandleOpen(GSFSession session, byte[] payload);
	void Close();
	/// <summary>
	/// Returns an int count for the caller-supplied buffer, which the caller fills and reuses.
	/// </summary>
	int Receive(byte[] buffer);
	void Send(GSFMessage messageObj, byte[] messageBytes);
	void Shutdown();
	bool CanBeShutdown();
}
