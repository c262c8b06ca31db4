#if RELEASE
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

public class GSFSession : GSFCommsObject {
	public delegate void CallErrorHandler (GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext);

	public delegate void CallResponseHandler (GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext);

	public delegate GSFMessage ReconnectMessage (GSFSession session);

	public delegate void MessageRequestHandler (GSFSession session, GSFMessage call);

	public delegate void SessionEventHandler (GSFSession session);

	private delegate void PayloadHandler (byte[] payload);

	private enum ContentType {
		Head,
		Body
	}
	
	
	public enum ConnectionState {
		Closed,
		Waiting,
		Open,
		Lost,
		Reconnecting,
		Reconnected,
		Closing,
		ReconnectFailed
	}

	private const int DEFAULT_RECONNECT_RETRIES = 5;

	private const int DEFAULT_RECONNECT_WAIT_LOOP_MS = 100;

	private int reconnectRetries = DEFAULT_RECONNECT_RETRIES;
	private string mHost;
	private int mPort;
	private GSFIProtocolCodec mProtocol;
	private GSFITransport mTransport;
	private Thread writePipeThread;
	private Thread readPipeThread;
	private PayloadHandler mPayloadHandler;
	private MemoryStream mMemStream;
	private BinaryWriter mBinWriter;

	private ConnectionState mState;

	private bool openEventFired;
	private Queue inRequestQueue;
	private GSFBlockingQueue<GSFMessage> outRequestQueue;
	private Queue responseQueue;
	private Dictionary<int, GSFHandlerPair> responseHandlers;
	private Dictionary<int, MessageRequestHandler> messageRequestHandlers;

	//connected state
	private int length = -1;
	private bool hasLength;
	private bool stopping;
	private int runningCount = 0;
	private int numLengthBytes = 0;


	public ConnectionState State {
		get {
			return this.mState;
		}
		private set {
			lock (this) {
				this.mState = value;
			}
		}
	}

	public override string ToString () {
		return " at " + (mHost == null ? "NULL" : mHost + ":" + mPort);
	}

	public GSFITransport Transport {
		get {
			return this.mTransport;
		}
	}

	public GSFIProtocolCodec Codec {
		get {
			return this.mProtocol;
		}
	}
	
	public bool IsOpen {
		get {
			return State == ConnectionState.Open;
		}
	}

	public GSFSession (string host, int port, GSFITransport transport, GSFIProtocolCodec protocol) {
		this.mHost = host;
		this.mPort = port;
		this.mTransport = transport;
		this.mProtocol = protocol;

		this.responseHandlers = new Dictionary<int, GSFHandlerPair> ();
		this.messageRequestHandlers = new Dictionary<int, MessageRequestHandler> ();

		this.mMemStream = new MemoryStream ();
		this.mBinWriter = new BinaryWriter (mMemStream);
		this.mPayloadHandler = new PayloadHandler (HandleOpen);

		this.responseQueue = Queue.Synchronized (new Queue ());
		this.inRequestQueue = Queue.Synchronized (new Queue ());
		this.outRequestQueue = new GSFBlockingQueue<GSFMessage> ();
	}


	public void Close () {
		this.stopping = true;

		lock (this) {
			this.mState = ConnectionState.Closing;
            outRequestQueue.NotifyAll();
			if (mTransport.CanBeShutdown ()) {
				mTransport.Shutdown ();
			}
			mTransport.Close ();
			mState = ConnectionState.Closed;
		}

		if (this.ConnectionClose != null) {
			this.ConnectionClose (this);
		}

		this.ConnectionOpen = null;
		this.ConnectionClose = null;
		this.ReconnectFailure = null;
		this.Disconnected = null;
		this.ReconnectMessageHandler = null;
	}

	public ConnectionResult Open (String host, int port) {
		if (this.State != ConnectionState.Closed) {
			return new ConnectionResult (ConnectionResultStatus.AlreadyOpen, null);
		}

		this.stopping = false;
		this.reconnectRetries = DEFAULT_RECONNECT_RETRIES;
		this.mHost = host;
		this.mPort = port;
		ConnectionResult openResult = this._Open ();
		if (openResult.Status != ConnectionResultStatus.OK) {
			return openResult;
		}
		readPipeThread = new Thread (new ThreadStart (BeginReading));
		readPipeThread.Name = "Session - Receive Thread";
		writePipeThread = new Thread (new ThreadStart (BeginWriting));
		writePipeThread.Name = "Session - Send Thread";
		readPipeThread.Start ();
		writePipeThread.Start ();
		return new ConnectionResult (ConnectionResultStatus.OK, null);
	}

	private ConnectionResult _Open () {
		try {
			bool opened = this.mTransport.Open (this.mHost, this.mPort);
			if (opened) {
				this.mPayloadHandler = new PayloadHandler (HandleCallResponseOrRequest);
				this.State = ConnectionState.Open;
			} else {
				this.mPayloadHandler = new PayloadHandler (HandleOpen);
				this.State = ConnectionState.Waiting;
			}
			return new ConnectionResult (ConnectionResultStatus.OK, null);
		}
		catch (Exception e) {
			this.LogError ("Failed to connect: " + this + " " + e.Message);
			return new ConnectionResult (ConnectionResultStatus.FailedToConnect, e.Message);
		}
	}

	private void BeginWriting () {
		try {
			DoWriteLoop ();
		} catch (ThreadAbortException threadEx) {
			Log (threadEx.Message + this);
		} catch (Exception ex) {
			LogError ("Exception on write loop: " + this + ex.Message);
		}
		finally {
			Log ("Writer thead exitting" + this);
		}
	}

	private void DoWriteLoop () {
		do {
			GSFMessage call = outRequestQueue.Peek ();
			if (call == null)
				continue;
			try {
				if (!this.stopping) {
					WriteMessage (call);
					
					// remove the call only if it is actually passed onto the transport level
					outRequestQueue.Dequeue ();
				}
			} catch (GSFDisconnectException disconnectEx) {
				LogError (disconnectEx.Message + this);
				if (!this.stopping)
					OnConnectionLost (false);
				continue;
			} catch (GSFCommsException commsEx) {
				LogError (commsEx.Message + this);
				mTransport.Close ();
				if (!this.stopping)
					OnConnectionLost (false);
				continue;
			}
		} while (this.State == ConnectionState.Open && !this.stopping);
	}

	// For WriterThread
	private void WriteMessage (GSFMessage call) {
		MemoryStream ms = new MemoryStream ();
		BinaryWriter bw = new BinaryWriter (ms);
		mProtocol.WriteMessage (call, bw);
		int length = (int) ms.Length + 1;
		byte[] payload = ms.ToArray ();

		ms = new MemoryStream (8 + payload.Length + 1);
		bw = new BinaryWriter (ms);
		mProtocol.WriteLength ((uint) length, bw);
		bw.Write (payload);
		bw.Write ((byte)0);
		byte[] buf = new byte[ms.Length];
		Array.Copy (ms.GetBuffer (), buf, buf.Length);
		mTransport.Send (call, buf);
	}

	private void BeginReading () {
		try {
			DoReadLoop ();
		} catch (ThreadAbortException threadEx) {
			LogError ("Exception on read loop: " + this + threadEx);
		} catch (Exception ex) {
			LogError ("Exception on read loop: " + this + ex);
		}
		finally {
			Log ("Reader thead exitting: " + this);
		}
	}


	private string DumpNibble (int Byte) {
		string[] NibbleStrings = { "A", "B", "C", "D", "E", "F" };
		if (Byte < 10) {
			return Byte.ToString ();
		} else if (Byte > 16) {
			return "*";
		} else {
			return NibbleStrings [Byte - 10];
		}
	}
	private string DumpByte (int Byte) {
		string DumpStr = "0x";
		int RealByte = (Byte & 0xF0) >> 4;

		DumpStr += DumpNibble (RealByte);
		RealByte = Byte & 0x0F;
		DumpStr += DumpNibble (RealByte);
		return DumpStr;
	}

	private void DumpMessage (string prefix, byte[] array, int length) {
		string line = prefix;
		
		for (int i = 0; i < length; ++i) {
			line += DumpByte (array [i]);
			line += ",";
		}
	}

	private void DoReadLoop () {
		byte[] buffer = new byte[8 * 1024];
		int count = 0;
		byte[] payload = null;
		
		do {
			try {
				count = mTransport.Receive (buffer);
			} catch (GSFDisconnectException disconnectEx) {
				LogError (disconnectEx.Message + this);
				this.runningCount = 0;
				mBinWriter.Seek (0, SeekOrigin.Begin);
				this.hasLength = false;
				this.length = -1;

				if (!this.stopping) {
					OnConnectionLost (true);
                    break;
                }
			} catch (GSFCommsException commsEx) {
				LogError (commsEx.Message + this);
				mTransport.Close ();
				this.runningCount = 0;
				mBinWriter.Seek (0, SeekOrigin.Begin);
				this.hasLength = false;
				this.length = -1;
				if (!stopping) {
					OnConnectionLost (true);
                    break;
                }
            }

			// Packet created
			this.runningCount += count;
			if (count > 0) {
				mBinWriter.Write (buffer, 0, count);
			}

			BinaryReader reader = new BinaryReader (mMemStream);
			while (!stopping) {
				if (!this.hasLength && mProtocol.CheckHasLength (reader, this.runningCount)) {
					long curPos = this.mMemStream.Position;
					this.mMemStream.Position = 0;
					// Packet length
					this.length = mProtocol.ReadLength (reader, this.runningCount, out this.numLengthBytes);
					this.hasLength = true;
					this.mMemStream.Position = curPos;
					if (!CheckHasPayload ())
						break;
				}

				try {
					if (!CheckHasPayload ())
						break;
					payload = new byte[this.length];
					byte[] buf = this.mMemStream.GetBuffer ();
					for (int i = 0; i < this.length; ++i)
						payload [i] = buf [i + numLengthBytes];
					
					// Leftover
					mBinWriter.Seek (0, SeekOrigin.Begin);

					for (int i = this.length + numLengthBytes; i < this.runningCount; ++i)
						mBinWriter.Write (buf [i]);
					
					// Need to do this before invoking
					mPayloadHandler (payload);
					ResetReadState ();
					mPayloadHandler = new PayloadHandler (HandleCallResponseOrRequest);
					if (!mProtocol.CheckHasLength (reader, this.runningCount))
						break;
				} catch (Exception ex) {
					throw LogError ("Error in read loop:" + this + ex.Message, ex);
				}
			}
		} while ((this.State == ConnectionState.Open || this.State == ConnectionState.Reconnected));
	}
	
	public void OnDisconnect() {
		if (this.Disconnected != null) {
			this.Disconnected (this);
		}
	}

	private void OnConnectionLost (bool isReaderThread) {
		this.State = ConnectionState.Lost;

		if (isReaderThread) {
            outRequestQueue.NotifyAll();
        }
        else {
			if (mTransport.CanBeShutdown()) {
				mTransport.Shutdown();
			}
			mTransport.Close();
		}
	}
	
	public void ClearQueues() {
		this.outRequestQueue.Clear();
		this.inRequestQueue.Clear();
		this.responseQueue.Clear();
		this.messageRequestHandlers.Clear();
	}
	
	public void DoDisconnect() {
		this.ClearQueues();
		
		Close();
	}

	private void DoReconnect () {
		State = ConnectionState.Reconnecting;
		ConnectionResult lastResult = null;

		while (reconnectRetries-- > 0) {
			lastResult = _Open ();
			if (lastResult.Status == ConnectionResultStatus.OK) {
				Log ("Reconnect successful... " + this);

				if (this.ReconnectMessageHandler != null) {
					State = ConnectionState.Reconnected;
					// Register for message
					WriteMessage (this.ReconnectMessageHandler (this), new CallResponseHandler (OnReloginSuccess), new CallErrorHandler (OnReloginError));
				} else {
					OnReloginSuccess (this, null, null);
				}
				break;
			} else {
				Thread.Sleep (DEFAULT_RECONNECT_WAIT_LOOP_MS);
			}
		}

		if (lastResult.Status != ConnectionResultStatus.OK && State != ConnectionState.Reconnected && State != ConnectionState.Open) {
			BIManager.Instance.SendGoogleAnalytics ("/failed_to_reconnect/" + lastResult.Error);
			State = ConnectionState.Closed;
			this.OnDisconnect();
			return;
		}

		// restart Reader if it's started to terminate
		if (readPipeThread.ThreadState == ThreadState.Stopped) {
			readPipeThread = new Thread (new ThreadStart (BeginReading));
			readPipeThread.Name = "Session - Receive Thread";
			readPipeThread.Start ();
		}

	}

	private void OnReloginSuccess (GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
		LogWarning ("Relogin success:" + this);
		State = ConnectionState.Open;
		reconnectRetries = DEFAULT_RECONNECT_RETRIES;

		// restart writer if it's terminated
		if (writePipeThread.ThreadState == ThreadState.Stopped) {
			writePipeThread = new Thread (new ThreadStart (BeginWriting));
			writePipeThread.Name = "Session - Send Thread";
			writePipeThread.Start ();
		}

	}

	private void OnReloginError (GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext) {
		LogError ("Relogin failure:" + this + " Error rc= " + response.Header.resultCode + " ac= " + response.Header.appCode);
		State = ConnectionState.ReconnectFailed;

		mTransport.Close ();
		if (this.ReconnectFailure != null) {
			this.ReconnectFailure (this);
		}
	}

	public event SessionEventHandler ConnectionOpen;

	public event SessionEventHandler ConnectionClose;
	
	public event ReconnectMessage ReconnectMessageHandler;

	public event SessionEventHandler ReconnectFailure;
	
	public event SessionEventHandler Disconnected;
	
	public void RegisterMessageHandler (int messageType, MessageRequestHandler handler) {
		this.messageRequestHandlers [messageType] = handler;
	}

	public void SendMessage (GSFRequestMessage message) {
		this._SendMessage (message, null, null, null);
	}

	public void SendMessage (ServiceClass serviceClass, int messageType, GSFService.GSFRequest request, CallResponseHandler handler) {
		this._SendMessage (new GSFRequestMessage (serviceClass, messageType, request), handler, null, null);
	}

	public void SendMessage (GSFRequestMessage message, CallResponseHandler handler) {
		this._SendMessage (message, handler, null, null);
	}

	public void SendMessage (ServiceClass serviceClass, int messageType, GSFService.GSFRequest request, CallResponseHandler successHandler, CallErrorHandler errorHandler, params object[] viewContext) {
		this._SendMessage (new GSFRequestMessage (serviceClass, messageType, request), successHandler, errorHandler, viewContext);
	}

	private void _SendMessage (GSFMessage message, CallResponseHandler successHandler, CallErrorHandler errorHandler, object[] viewContext) {
		if (this.State == ConnectionState.Closed || this.State == ConnectionState.Closing) {
			return;
		}
		
		if (message.Header.IsRequest) {
			GSFRequestMessage requestMessage = (GSFRequestMessage) message;
			responseHandlers [message.RequestId] = new GSFHandlerPair (message.RequestId, requestMessage, successHandler, errorHandler, DateTime.Now + requestMessage.Timeout, viewContext);
		} else if (successHandler != null || errorHandler != null) {
			LogWarning ("successHandler and/or errorHandler provided for a message that is not a request. (message= {0})", message);
		}


		this.outRequestQueue.Enqueue (message);

	}

	private void WriteMessage (GSFMessage message, CallResponseHandler successHandler, CallErrorHandler errorHandler, params object[] viewContext) {
		if (message.Header.IsRequest) {
			GSFRequestMessage requestMessage = (GSFRequestMessage)message;
			responseHandlers [message.RequestId] = new GSFHandlerPair (message.RequestId, requestMessage, successHandler, errorHandler, DateTime.Now + requestMessage.Timeout, viewContext);
		} else if (successHandler != null || errorHandler != null) {
			LogWarning ("successHandler and/or errorHandler provided for a message that is not a request. (message= {0})", message);
		}

		WriteMessage (message);
	}

	private void HandleOpen (byte[] payload) {
		mTransport.HandleOpen (this, payload);
		this.State = ConnectionState.Open;
	}

	private void HandleCallResponseOrRequest (byte[] payload) {
		GSFMessage message = mProtocol.ReadMessage (new BinaryReader (new MemoryStream (payload)));
		if (message is GSFNotifyMsg) {
			inRequestQueue.Enqueue ((GSFNotifyMsg) message);
			return;
		} else {
			this.responseQueue.Enqueue (message);
		}
	}
	
	private bool CheckHasPayload () {
		return this.hasLength && this.runningCount - this.numLengthBytes >= this.length;
	}

	private void ResetReadState () {
		this.runningCount -= (this.length + this.numLengthBytes);
		this.hasLength = false;
		this.length = -1;
	}

	public void Update () {
		if (this.State == ConnectionState.Open && !this.openEventFired) {
			this.openEventFired = true;
			if (this.ConnectionOpen != null) {
				this.ConnectionOpen (this);
			}
		}
		
		if (this.State == ConnectionState.Lost && !this.stopping) {
			DoReconnect ();
			return;
		}
		

		while (this.responseQueue.Count != 0) {
			GSFMessage response = (GSFMessage)this.responseQueue.Dequeue ();
			int responseKey = response.Header.requestId;
			if (!this.responseHandlers.ContainsKey (responseKey)) {
				this.LogWarning ("No handler found for requestid {0} : Message type {1}", responseKey, response.Header.msgType);
				continue;
			}

			GSFHandlerPair result = this.responseHandlers [responseKey];
            try
            {
				if (response.Header.resultCode == 0) {
					if (result.successHandler != null) {
						result.successHandler (this, (GSFResponseMessage)response, result.request, result.viewContext);
					}
				} else if (result.failureHandler != null) {
					result.failureHandler (this, (GSFErrorMessage)response, result.request, result.viewContext);
				}
            }
            catch (Exception e)
            {
                LogError(e);
            }

            this.responseHandlers.Remove (responseKey);
		}

		// Handle notifications
		while(this.inRequestQueue.Count != 0) {
			object response = this.inRequestQueue.Dequeue ();
			if (response is GSFMessage) {
				GSFMessage message = (GSFMessage) response;
				if (message is GSFIExecutable) {
					((GSFIExecutable)message).Execute (this);
				} else {
					if (!this.messageRequestHandlers.ContainsKey (message.Header.msgType)) {
						this.Log ("No handler found for the Message request: " + response);
						continue;
					}
					this.messageRequestHandlers [message.Header.msgType] (this, message);
					this.Log("No of messages in the request queue:" + messageRequestHandlers.Count);
				}
			}
		}

	}

	private class GSFHandlerPair {
		public int requestId;
		public GSFRequestMessage request;
		public CallResponseHandler successHandler;
		public CallErrorHandler failureHandler;
		public DateTime expiryDate;
		public object[] viewContext;

		public GSFHandlerPair (int requestId, GSFRequestMessage request, CallResponseHandler successHandler, CallErrorHandler failureHandler, DateTime expiryDate, params object[] viewContext) {
			this.requestId = requestId;
			this.request = request;
			this.successHandler = successHandler;
			this.failureHandler = failureHandler;
			this.expiryDate = expiryDate;
			this.viewContext = viewContext;
		}
	}
}
#endif
