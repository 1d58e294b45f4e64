/*
 * Wraps a socket so that connect, receive, send, shutdown and close pass through a secure-session
 * layer, while the protocol code keeps calling the same overridden methods. A connect hands the
 * socket's completion to OnConnected, which marks the session connected and calls the caller's
 * callback once. The handshake and reads share one receive buffer: c or a(byte[],int,int) append
 * raw bytes, and ProcessReceived runs h or g over them while handshaking or secured, then either
 * reads again or completes the pending handshake or read callback. di copies buffered bytes out,
 * and dk sends data in header, chunk and trailer records. Errors raised on callback paths are
 * parked in pendingError and rethrown by the caller's next call.
 */
using System;
using System.Net;
using System.Net.Sockets;
using nsoftware.Sys;
using nsoftware.Sys.Internal;
using nsoftware.Sys.Internal.Private;

namespace nsoftware.core{
/*
	IPWorksSecure Client class
	This class represents the Session Layer (OSI model).
	It takes a .NET Socket instance as a parameter. Imagine it inserted between
	the protocol logic and the Socket class. The protocol logic makes calls like
	Read, Write, Disconnect just like always, and this class hijacks those calls.
*/

	internal partial class ipe81hg : ipe81eg
	{
		/// <summary>
		/// Sets the size of the receiveBuffer that each handshake start allocates, so b(int) only
		/// affects later handshakes.
		/// </summary>
		private int bufferSize = 20000;
		private ipe81hq sessionData = new ipe81hq();
		private ipe81b credentialHandle = null, contextHandle = null;
	
		private bool handshaking = false;
		private bool restartHandshake = false;
		private bool secured = false;
		/// <summary>
		/// 1 while connected, 0 before connect and after a remote close or a close-notify; dj
		/// reports state == 1.
		/// </summary>
		private int state = 0;

		private ipe81kq settings = null;
		private ipe81do owner = null;
		private ipe81cc eventSink = null;

		private ipe81ky waiter = null;

		private object syncRoot = null;
		
		private bool lingerOn = true;

		private AsyncCallback connectCallback = null;
		private AsyncCallback receiveCallback = null;
		private AsyncCallback userConnectCallback = null;
		private AsyncCallback userHandshakeCallback = null;
		private AsyncCallback userReceiveCallback = null;
	
		private ipe81dt connectResult = null;
		private ipe81dt handshakeResult = null;
		private ipe81dt receiveResult = null;

		private System.Exception pendingError = null;

		private byte[] receiveBuffer = null;
		private byte[] userBuffer = null;
		private byte[] sendBuffer = null;
	
		/// <summary>
		/// receivedCount counts the bytes held in receiveBuffer from index 0. When secured,
		/// decryptedCount counts the leading part of them that may be handed to the caller.
		/// </summary>
		private int decryptedCount = 0;
		private int receivedCount = 0;
		private int userOffset = 0;
		private int userCount = 0;
		private SocketFlags receiveFlags = SocketFlags.None;

		/// <summary>
		/// dk lays out each record in sendBuffer as headerSize bytes, then a chunk of at most
		/// maxMessageSize bytes, then trailerSize bytes.
		/// </summary>
		private int headerSize = 0;
		private int maxMessageSize = 0;
		private int trailerSize = 0;
	
		private SocketShutdown shutdownMode = SocketShutdown.Both;
		/// <summary>
		/// When false, a(callback, state) does not post a read, and handshake bytes must be fed in
		/// through a(byte[],int,int).
		/// </summary>
		private bool startReceiveAfterHandshake = true;
	
		//
		// These methods are used to configure the session object.
		//

		public ipe81hg(object socket, ipe81kq sslSettings, ipe81do ownerComponent, object lockObject, 
			ipe81b credential) : base(socket)
		{
			settings = sslSettings;
			owner = ownerComponent;
			syncRoot = lockObject;
			credentialHandle = credential;

			connectCallback = new AsyncCallback(OnConnected);
			receiveCallback = new AsyncCallback(c);

			// A socket that is already connected starts in state 1, so a handshake can begin
			// without a connect.
			if(base.dj()) state = 1;

			base.b.Blocking = true;
		}
	
		~ipe81hg()
		{
			// Errors are swallowed because a finalizer must not throw.
			try{ c7(SocketShutdown.Both); } catch {}
			try{ c8(); } catch {}
		}
	
		public override bool dd() { return base.dd(); } 
		public override void de(bool value) { }
		public bool k() { return secured; }
		public void b(int size) { bufferSize = size; }
		public void a(ipe81cc sink) { eventSink = sink; }
		public void a(ipe81ky wait) { waiter = wait; }

		//
		// Socket class virtual overrides.
		//

		public override void df(EndPoint remoteEP)
		{
			// A blocking connect built on the asynchronous path. It waits under syncRoot in short
			// passes until dj reports a connection, rethrowing any parked error on each pass.
			dg(remoteEP, new AsyncCallback(OnBlockingConnect), null);

			lock(syncRoot)
			{
				while(!dj())
				{
					ThrowPendingError();
					if(waiter != null) { waiter.m(50); } else { ipe81id.a(this.syncRoot, 50); }
				}
			}
		}
	
		private void OnBlockingConnect(IAsyncResult result)
		{		
			lock(syncRoot)
			{

				try
				{
					dm(result);
				}
				catch(Exception ipeE)
				{
					FailConnection(ipeE);
				}

				ipe81id.a(this.syncRoot);
			}
		}

		public override IAsyncResult dg(EndPoint remoteEP, AsyncCallback callback, 
			object asyncState)
		{
			ThrowPendingError();

			// sanity check
			if (state != 0) throw new SocketException(10056);

			userConnectCallback = callback;
			connectResult = new ipe81dt(asyncState);
		
			Log("Attempting to connect to server.");
		
			// The base connect reports to OnConnected rather than to the caller, and the caller
			// gets connectResult instead of the base result.
			base.dg(remoteEP, connectCallback, asyncState);
		
		
			return connectResult;
		}

		private void FailConnection(Exception error)
		{	
			SetPendingError(error);
			c8();		
		}

		private void InvokeOnce(ref AsyncCallback callback, IAsyncResult result)
		{
			// The field is cleared before the call, so no later path can fire the same callback a
			// second time.
			AsyncCallback target = callback;
			callback = null;
			target(result);
		}
	
		private void OnConnected(IAsyncResult result)
		{
			lock(syncRoot)
			{
				try
				{
					ThrowPendingError(); // Check for lurking exceptions
					base.dm(result);
					Log("Socket connection established.");
					InvokeOnce(ref userConnectCallback, connectResult);
				}
				catch(Exception ipeE)
				{	
					// need to let this go this once
					FailConnection(ipeE);					

					try
					{
						InvokeOnce(ref userConnectCallback, connectResult);
					}
					catch(Exception ipeF)
					{
						// An exception from the callback is rethrown only when result is null;
						// otherwise it is dropped.
						if(result == null) throw ipeF;
					}
				}
			}
		}

		internal void a(bool value) { startReceiveAfterHandshake = value; }

		public void a(AsyncCallback callback, object asyncState)
		{
		
			// Passing null keeps the callback from an earlier call.
			if(callback != null) userHandshakeCallback = callback;

			handshakeResult = new ipe81dt(asyncState);
		
			receiveBuffer = new byte[bufferSize];
		
			try
			{
				Log("Starting secure channel handshake.");
			
				if(settings.cs()) { f(); }
			
				handshaking = true;
				restartHandshake = false;
				// Bytes already counted as received are treated as ready at handshake start.
				decryptedCount = receivedCount;

				// Reading starts only when connected and startReceiveAfterHandshake is true.
				if(startReceiveAfterHandshake && state == 1) BeginReceive();
			}
			catch(Exception e)
			{
				handshaking = false;
				string message = "Error during handshake: " + e.Message;
				// Any start-up error is parked with code 276 and reported through the handshake
				// callback.
				SetPendingError(new ipe81dd(276, message));
				if(userHandshakeCallback != null) { InvokeOnce(ref userHandshakeCallback, handshakeResult); }
			}
		}

		public void d(IAsyncResult result) { ThrowPendingError(); }

		public void j() { secured = false; }
	
		public override IAsyncResult dh(byte[] buffer, int offset, int size, 
			SocketFlags flags, AsyncCallback callback, object asyncState)
		{
			ThrowPendingError();

			receiveResult = new ipe81dt(asyncState);
			userBuffer = buffer;
			userOffset = offset;
			userCount = size;
		
			// Plaintext left from an earlier read, or the end of the stream, satisfies this call at
			// once, without touching the socket.
			if(decryptedCount > 0 || state == 0)
			{
				receiveResult.c = true;
				receiveResult.b = true;

				// The callback runs on the caller's thread before dh returns, so it must cope with
				// running before the returned result is seen.
				callback(receiveResult);
			}
			else
			{
				userReceiveCallback = callback;
				receiveFlags = flags;

				BeginReceive();
			}
		
		
			return receiveResult;
		}

		private void BeginReceive()
		{
			// Reads append after the bytes already held, into the free tail of receiveBuffer, and
			// complete in c.
			base.dh(receiveBuffer, receivedCount, receiveBuffer.Length - receivedCount, receiveFlags, receiveCallback, null);
		}
	
		internal void c(IAsyncResult result)
		{
			lock(syncRoot)
			{
				// Once closed, a read completion is ignored without ending the base read.
				if(state == 0) return;

				int received = 0;
				try
				{
					received = base.di(result);
					ProcessReceived(received);
				}
				catch(Exception error)
				{
					SetPendingError(error);				

					// A failed read completes the pending handshake in preference to the pending
					// read.
					if(userHandshakeCallback != null) { InvokeOnce(ref userHandshakeCallback, handshakeResult); }
					else if(userReceiveCallback != null) { InvokeOnce(ref userReceiveCallback, receiveResult); }
				}
			}
		}

		internal void a(byte[] data, int offset, int count)
		{
			// Feeds bytes from another source into the same path; count must fit in the buffer's
			// free tail, or Array.Copy throws.
			System.Array.Copy(data, offset, receiveBuffer, receivedCount, count);
			ProcessReceived(count);
		}

		private void ProcessReceived(int count)
		{
			// Zero bytes means the remote end closed; during a handshake this also parks error
			// 32000.
			if(count == 0)
			{
				state = 0;

				if(handshaking)
				{
					string message = "Remote end disconnected during SSL handshake.";
					SetPendingError(new ipe81dd(32000, message));
					handshaking = false;
				}
			}
			else
			{
				receivedCount += count;
			
				if(handshaking) Log("Receiving " + count + " bytes of handshake data.");
			
				// h or g returns whether to loop again. When neither flag is set, the bytes stay
				// as received and di hands them out unchanged.
				bool more = secured || handshaking;
				while(more)
				{
					if(handshaking) { more = h(); }
					else if(secured) { more = g(); }
				}
			}
			
			if(restartHandshake)
			{
				// Resuming a handshake repeats the settings.cs() check made in a(callback, state).
				if(settings.cs()) { f(); }
			
				handshaking = true;
				restartHandshake = false;
			}
		
			// A handshake in progress always reads more. Otherwise the handshake callback
			// completes once, or a pending read completes when data is ready or the stream ended,
			// or another read is posted.
			if(handshaking) { BeginReceive(); }
			else if(userHandshakeCallback != null)
			{   
				handshakeResult.c = true;
				InvokeOnce(ref userHandshakeCallback, handshakeResult);	
			}
			else if(userReceiveCallback != null)
			{
				if(decryptedCount > 0 || state == 0) 
				{   
					receiveResult.c = true; 
					InvokeOnce(ref userReceiveCallback, receiveResult);			
				}
				else BeginReceive();
			}
		}
	
		public override int di(IAsyncResult result)
		{
			ThrowPendingError();

			// Example: secured, decryptedCount 10, receivedCount 30, userCount 4 copies 4 bytes
			// and leaves 6 and 26; the remaining 26 bytes then shift down to index 0.
			int available = secured ? decryptedCount : receivedCount;
			int copied = System.Math.Min(available, userCount);
			Array.Copy(receiveBuffer, 0, userBuffer, userOffset, copied);
			if(secured) decryptedCount -= copied;
			receivedCount -= copied;
			Array.Copy(receiveBuffer, copied, receiveBuffer, 0, receivedCount);
			return copied;
		}
	
		public override bool dj() { return state == 1; }
	
		public override int dk(byte[] buffer, int offset, int size, SocketFlags flags)
		{
			lock(syncRoot)
			{
				ThrowPendingError();
				// Sends are refused mid-handshake with 10035. The lock covers only these checks,
				// not the record building or sending.
				if(handshaking) throw new SocketException(10035);
			}
		
			if(secured)
			{
				int sent = 0;
			
				while(size > 0)
				{
					// Example: with size 40000 and maxMessageSize 16384, the chunks are 16384,
					// 16384 and 7232.
					int chunk = System.Math.Min(size,maxMessageSize);
					ByteBuffer[] buffers = new ByteBuffer[4];
					Array.Copy(buffer, offset, sendBuffer, headerSize, chunk);
					unsafe
					{
						fixed(byte* bufferPtr = sendBuffer)
						{		
							buffers[0].c = bufferPtr;
							buffers[0].a = headerSize;
							buffers[0].b = 7;
							buffers[1].c = bufferPtr + headerSize;
							buffers[1].a = chunk;
							buffers[1].b = 1;
							buffers[2].c = bufferPtr + headerSize + chunk;
							buffers[2].a = trailerSize;
							buffers[2].b = 6;
							buffers[3].c = null;
							buffers[3].a = 0;
							buffers[3].b = 0;
							ByteBufferList desc;
							desc.a = 0;
							desc.b = 4;
							fixed(ByteBuffer* descBuffers = buffers)
							{
								desc.c = descBuffers;
								// A negative status aborts the send with error 283; earlier chunks
								// have already gone out.
								int status = ipe81iq.ado(contextHandle, 0, &desc, 0);
								if(status < 0)
								{
									string message = "Error encrypting data (" + status.ToString("X8") + ").";
									throw new ipe81dd(283, message);
								}
							}
						} 
					}
					// The total uses the three lengths as they stand after the call. The method
					// returns the count of caller bytes consumed, not the bytes written to the
					// wire.
					int total = buffers[0].a + buffers[1].a + buffers[2].a;
					base.dk(sendBuffer, 0, total, flags);
					size -= chunk;
					offset += chunk;
					sent += chunk;
				}
			
				return sent;
			}
			else
			{
				return base.dk(buffer, offset, size, flags);
			}
		}


		public override void dl(SocketOptionLevel optionLevel, 
			SocketOptionName optionName, object optionValue)
		{
			// Records whether a linger option has a positive time before passing it on.
			if(optionValue is LingerOption) 
				lingerOn = ((LingerOption)optionValue as LingerOption).LingerTime > 0;
			base.dl(optionLevel, optionName, optionValue);
		}
	
		public override void dm(IAsyncResult result) 
		{ 
			// Rethrows a parked connect error; otherwise marks the session connected.
			ThrowPendingError(); 
			state = 1; 
		}

		protected override void dn(SocketShutdown how) 
		{ 
			// The close-notify is sent before the base shutdown runs.
			SendCloseNotify(); 
			base.dn(how); 
		}

		protected override void @do() 
		{ 
			// The base close runs first, then the context handle is released once and nulled.
			base.@do();
			ReleaseContext(); 
		}
	
		//
		// Private member functions.
		//

		private void Log(string message)
		{
			try 
			{ 
				if(eventSink != null) { eventSink.eh(message); }
			} 
			catch (Exception error) 
			{ 
				// Exceptions from the event sink are parked instead of breaking the protocol path.
				SetPendingError(error); 
			}
		}


		private void RaiseCertificateEvent(byte[] certificate, string subject, string issuer, string status, 
			bool[] accept)
		{
			if(eventSink != null)
			{
				eventSink.ed(certificate, subject, issuer, status, accept);
			}
		}


		private unsafe int SendRaw(byte* data, int length)
		{
			// The base send takes a managed array, so the unmanaged bytes are copied into one
			// first.
			byte[] copy = new byte[length];
			fixed(byte* copyPtr = copy)
			{
				nsoftware.Sys.Internal.Private.ipe81c.a(copyPtr, data, length);
			}
		
			return base.dk(copy, 0, length, SocketFlags.None);
		}

		private void ReleaseContext() { 
			if (contextHandle != null) { 
				ipe81iq.adm(contextHandle);
				contextHandle = null;
			}
	          }
	
		private unsafe void SendCloseNotify()
		{
			try
			{
				// Skipped when sessionData's b flag is set or the session is already closed.
				if(!sessionData.b && state != 0)
				{
					ByteBufferList desc;
					UInt32 flags, attributes;
					UInt64 expiry;
					ByteBuffer token;
					UInt32 shutdownToken;
				
					attributes = 0;
					expiry = 0;
					shutdownToken = 1;

					token.c = (byte*)&shutdownToken;
				
					token.b = 2;
					token.a = 4;
					desc.b = 1;
					desc.c = &token;
					desc.a = 0;
					// A negative status returns early, without sending or changing state.
					if(ipe81iq.adp(contextHandle, ref desc) < 0) return;
					flags = 49436;
					token.c = null;
					token.b = 2;
					token.a = 0;
					desc.b = 1;
					desc.c = &token;
					desc.a = 0;
					// Reuses contextHandle as the output context when one exists.
					ipe81b newContext = (contextHandle != null ? contextHandle : new ipe81b());
					int status = ipe81f.ge(credentialHandle, contextHandle, null, flags, 0, 16, null, 
						0, newContext, &desc, ref attributes, ref expiry);
					contextHandle = newContext;

					// The token is sent only on a non-negative status with non-empty output, and
					// is freed in finally even if sending fails.
					if(status >= 0 && token.c != null && token.a != 0) {
						try {
							SendRaw(token.c, token.a);
						}
						finally {
							ipe81f.gd(token.c);
						}
					}
				}

				// After this, c ignores later read completions, and a second close-notify is
				// skipped.
				state = 0;
			
			}
			catch (Exception error)
			{
				SetPendingError(error);
			}
		}

		private void SetPendingError(Exception error)
		{
			// Null clears the parked error. Otherwise the first error wins and is wrapped as
			// ipe81dd when it is not one already.
			if(error == null) { pendingError = null; }
			else if(pendingError == null)
			{
				pendingError = error is ipe81dd ? error as ipe81dd : new 
					ipe81dd(error);
			}
		}
	
		private void ThrowPendingError()
		{
			if(pendingError != null)
			{
				// Clearing in finally makes each parked error throw only once.
				try { throw pendingError; }
				finally { pendingError = null; }
			}
		}
	}
}
