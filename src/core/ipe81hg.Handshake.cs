using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using nsoftware.Sys;
using nsoftware.Sys.Internal;
using nsoftware.Sys.Internal.Private;

namespace nsoftware.core{
/*
	Second half of the secure channel: the client handshake, record decryption and the check
	of the server certificate, through the same SSPI calls as the first half.
*/

	internal partial class ipe81hg
	{
		//
		// Handshake.
		//

		private unsafe void f()
		{
			ByteBufferList desc;
			ByteBuffer token;
			UInt32 attributes = 0;
			UInt64 expiry = 0;

			token.c = null;
			token.b = 2;
			token.a = 0;
			desc.b = 1;
			desc.c = &token;
			desc.a = 0;

			sessionData.b = false;
			// A restart goes on in the existing context; the first call creates it.
			ipe81b newContext = (contextHandle != null ? contextHandle : new ipe81b());
			int status = ipe81f.ge(credentialHandle, contextHandle, null, 49436, 0, 16, null, 
				0, newContext, &desc, ref attributes, ref expiry);
			if(status != 0x00090312 && status != 0)
			{
				string message = "Could not initialize the security context: error " + status.ToString("X8") + ".";
				throw new ipe81dd(276, message);
			}
			contextHandle = newContext;

			SendToken(token);
		}

		private unsafe void SendToken(ByteBuffer token)
		{
			if(token.c == null) return;
			try
			{
				if(token.a != 0)
				{
					Log("Sending " + token.a + " bytes of handshake data.");
					SendRaw(token.c, token.a);
				}
			}
			finally
			{
				ipe81f.gd(token.c);
			}
		}

		// One handshake step over the bytes after the decrypted ones; returns whether the buffer may
		// hold another complete record.
		private unsafe bool h()
		{
			ByteBuffer[] input = new ByteBuffer[2];
			ByteBufferList inputDesc, outputDesc;
			ByteBuffer token;
			UInt32 attributes = 0;
			UInt64 expiry = 0;
			int status;
			int available = receivedCount - decryptedCount;

			token.c = null;
			token.b = 2;
			token.a = 0;
			outputDesc.a = 0;
			outputDesc.b = 1;
			outputDesc.c = &token;
			fixed(byte* bufferPtr = receiveBuffer)
			{
				input[0].c = bufferPtr + decryptedCount;
				input[0].a = available;
				input[0].b = 2;
				input[1].c = null;
				input[1].a = 0;
				input[1].b = 0;
				fixed(ByteBuffer* inputBuffers = input)
				{
					inputDesc.a = 0;
					inputDesc.b = 2;
					inputDesc.c = inputBuffers;
					status = ipe81f.ge(credentialHandle, contextHandle, null, 49436, 0, 16, &inputDesc, 
						0, contextHandle, &outputDesc, ref attributes, ref expiry);
				}
			}

			// A record that is not complete yet waits for the next read.
			if(status == unchecked((int)0x80090318)) return false;

			try
			{
				// The token goes out on failure too: it then carries the alert for the server.
				SendToken(token);
			}
			catch(Exception error)
			{
				SetPendingError(error);
				handshaking = false;
				return false;
			}

			if(status != 0 && status != 0x00090312)
			{
				string message = "Error during handshake (" + status.ToString("X8") + ").";
				SetPendingError(new ipe81dd(276, message));
				handshaking = false;
				return false;
			}

			// Bytes the step did not use (SECBUFFER_EXTRA) move up behind the decrypted ones.
			int extra = (input[1].b == 5) ? input[1].a : 0;
			Array.Copy(receiveBuffer, receivedCount - extra, receiveBuffer, decryptedCount, extra);
			receivedCount = decryptedCount + extra;

			if(status == 0x00090312) return extra > 0;

			return CompleteHandshake();
		}

		private unsafe bool CompleteHandshake()
		{
			StreamSizes sizes;
			int status = ipe81iq.adl(contextHandle, 4, &sizes);
			handshaking = false;
			if(status != 0)
			{
				string message = "Could not query the stream sizes (" + status.ToString("X8") + ").";
				SetPendingError(new ipe81dd(276, message));
				return false;
			}
			headerSize = (int)sizes.a;
			trailerSize = (int)sizes.b;
			maxMessageSize = (int)sizes.c;
			sendBuffer = new byte[headerSize + maxMessageSize + trailerSize];

			if(settings.cs() && !CheckServerCertificate()) return false;

			secured = true;
			Log("Secure channel handshake complete.");
			// Application data that came with the last handshake records is decrypted next.
			return receivedCount > decryptedCount;
		}

		// The server certificate is checked here (the credentials ask for manual validation): its
		// chain decides the initial verdict, and the event may change it.
		private unsafe bool CheckServerCertificate()
		{
			ipe81in* certContext = null;
			int status = ipe81iq.adl(contextHandle, 0x53, &certContext);
			if(status != 0 || certContext == null)
			{
				string message = "The server did not present a certificate (" + status.ToString("X8") + ").";
				SetPendingError(new ipe81dd(274, message));
				return false;
			}
			byte[] encoded = new byte[certContext->c];
			Marshal.Copy((IntPtr)certContext->b, encoded, 0, encoded.Length);
			ipe81iq.CertFreeCertificateContext(certContext);

			string subject = "", issuer = "", verdict = "OK";
			bool[] accept = new bool[1];
			try
			{
				X509Certificate2 certificate = new X509Certificate2(encoded);
				subject = certificate.Subject;
				issuer = certificate.Issuer;
				X509Chain chain = new X509Chain();
				chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
				accept[0] = chain.Build(certificate);
				if(!accept[0])
				{
					verdict = "";
					foreach(X509ChainStatus problem in chain.ChainStatus)
					{
						string text = problem.StatusInformation.Trim();
						verdict += (verdict.Length > 0 ? " " : "") + (text.Length > 0 ? text : problem.Status.ToString());
					}
				}
			}
			catch(Exception error)
			{
				accept[0] = false;
				verdict = error.Message;
			}

			Log("Server certificate received: " + subject + ".");
			RaiseCertificateEvent(encoded, subject, issuer, verdict, accept);
			if(!accept[0])
			{
				string message = "The server certificate was not accepted: " + verdict;
				SetPendingError(new ipe81dd(274, message));
			}
			return accept[0];
		}

		//
		// Records.
		//

		// Decrypts the next record after the decrypted bytes; returns whether another may follow.
		private unsafe bool g()
		{
			int available = receivedCount - decryptedCount;
			if(available <= 0) return false;

			ByteBuffer[] buffers = new ByteBuffer[4];
			ByteBufferList desc;
			int status;
			int dataOffset = 0, dataCount = 0, extra = 0;
			fixed(byte* bufferPtr = receiveBuffer)
			{
				buffers[0].c = bufferPtr + decryptedCount;
				buffers[0].a = available;
				buffers[0].b = 1;
				for(int i = 1; i < 4; i++)
				{
					buffers[i].c = null;
					buffers[i].a = 0;
					buffers[i].b = 0;
				}
				fixed(ByteBuffer* descBuffers = buffers)
				{
					desc.a = 0;
					desc.b = 4;
					desc.c = descBuffers;
					status = ipe81iq.adn(contextHandle, &desc, 0, null);
				}
				for(int i = 0; i < 4; i++)
				{
					if(buffers[i].b == 1) { dataOffset = (int)(buffers[i].c - bufferPtr); dataCount = buffers[i].a; }
					else if(buffers[i].b == 5) { extra = buffers[i].a; }
				}
			}

			// A record that is not complete yet waits for the next read.
			if(status == unchecked((int)0x80090318)) return false;

			if(status == 0x00090317)
			{
				// close_notify: the peer ended the session, so the stream ends after the plaintext
				// already decrypted, even while the peer keeps the connection open.
				sessionData.b = true;
				receivedCount = decryptedCount;
				state = 0;
				return false;
			}

			if(status < 0)
			{
				string message = "Error decrypting data (" + status.ToString("X8") + ").";
				SetPendingError(new ipe81dd(284, message));
				receivedCount = decryptedCount;
				state = 0;
				return false;
			}

			// The plaintext joins the decrypted bytes, the rest of the buffer follows it.
			Array.Copy(receiveBuffer, dataOffset, receiveBuffer, decryptedCount, dataCount);
			Array.Copy(receiveBuffer, receivedCount - extra, receiveBuffer, decryptedCount + dataCount, extra);
			decryptedCount += dataCount;
			receivedCount = decryptedCount + extra;

			if(status == 0x00090321)
			{
				// The peer asks for a new handshake; the bytes that follow belong to it.
				restartHandshake = true;
				return false;
			}
			return extra > 0;
		}
	}
}
