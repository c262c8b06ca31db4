#if RELEASE
using System;
using System.IO;
using System.Net.Sockets;

/// <summary>
/// The session's transport over one TCP connection, used for both directions. The connection is
/// open as soon as it is made: the server sends no opening message, so Open returns true and
/// HandleOpen is never needed.
/// </summary>
public class GSFBidirectionalSocketTransport : GSFITransport
{
	private TcpClient mClient;
	private NetworkStream mStream;

	public bool Open(string host, int port)
	{
		mClient = new TcpClient();
		mClient.NoDelay = true;
		mClient.Connect(host, port);
		mStream = mClient.GetStream();
		return true;
	}

	public void HandleOpen(GSFSession session, byte[] payload)
	{
	}

	public int Receive(byte[] buffer)
	{
		int count;
		try
		{
			count = mStream.Read(buffer, 0, buffer.Length);
		}
		catch (IOException e)
		{
			throw new GSFDisconnectException("Receive failed: " + e.Message);
		}
		catch (ObjectDisposedException e)
		{
			throw new GSFDisconnectException("Receive failed: " + e.Message);
		}
		if (count == 0)
		{
			throw new GSFDisconnectException("Connection closed by the server");
		}
		return count;
	}

	public void Send(GSFMessage messageObj, byte[] messageBytes)
	{
		try
		{
			mStream.Write(messageBytes, 0, messageBytes.Length);
			mStream.Flush();
		}
		catch (IOException e)
		{
			throw new GSFDisconnectException("Send failed: " + e.Message);
		}
		catch (ObjectDisposedException e)
		{
			throw new GSFDisconnectException("Send failed: " + e.Message);
		}
	}

	public bool CanBeShutdown()
	{
		return mClient != null && mClient.Connected;
	}

	public void Shutdown()
	{
		try
		{
			mClient.Client.Shutdown(SocketShutdown.Both);
		}
		catch (SocketException)
		{
		}
	}

	public void Close()
	{
		if (mClient != null)
		{
			mClient.Close();
		}
	}
}
#endif
