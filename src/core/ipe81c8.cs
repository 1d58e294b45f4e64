/*
 * Shared base for line-oriented protocol clients: outgoing text and bytes go through _addcrlf and
 * _addbytes, either to the base connection or to a given target stream. Replies come back through
 * e4, which feeds _inbuffer, and _readFullLine splits a line off into ps while _readresponse waits
 * for it. For received data, a direct stream j takes precedence over the file stream opened from
 * path h. Uploads read from pt when it is set, otherwise from a file path, in chunks of di()
 * bytes, and progress accumulates in pu through ek. The short-named members at the end forward to
 * the descriptive ones.
 */
using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Private;
using nsoftware.core.j2cs;
namespace nsoftware.core
{
			
	// Base of the clients of line protocols (FTP, SMTP, POP3, OFTP): commands and replies, the
	// local file or streams of a transfer and its progress, and the SASL helpers.
	internal class ipe81c8:ipe81g6
	{
		/// <summary>
		/// Stored by setTimeout with no range check; in this class only getTimeout reads it.
		/// </summary>
		protected internal int _timeout = 0;

		/// <summary>
		/// Chains to the socket constructor with a null socket, so dv(60) and x(true) run for this
		/// form too.
		/// </summary>
		internal ipe81c8(Object owner, Object context):this(owner, null, context)
		{
		}
      

      #region Private Fields

      /// <summary>
      /// Holds received bytes that have not yet formed a full line: e4 appends to it, _readFullLine
      /// takes lines out of it, and _connect calls c() on it before connecting.
      /// </summary>
      private ipe81eq _inbuffer = new ipe81eq();
		
		/// <summary>
		/// Last decoded reply line. _readresponse clears it to null first and loops until it is set
		/// again, and getOption reports null as "".
		/// </summary>
		protected internal String ps = null;
		
		// stream to send from
		protected internal nsoftware.core.j2cs.ipe81c pt = null;
		
		// path to a local file to send or that resulted from receiving
		protected internal String g = "";
		/// <summary>
		/// Local path for received data: setLocalFile stores it, _openfilecontent opens it, and it
		/// appears in the write-error messages.
		/// </summary>
		protected internal String h = "";
		
		/// <summary>
		/// Selects what _openfilecontent does on an IOException: 0 throws the 304 error, 1 hands it
		/// to f, and any other value drops it.
		/// </summary>
		protected internal int _localfilemode = 0;
		
		// streams to use
		protected internal nsoftware.core.j2cs.ipe81c j = null;
		/// <summary>
		/// Opened by _openfilecontent and cleared by _closelocalstreamifnecessary; _addrecvbytes
		/// writes to it only while j is null.
		/// </summary>
		private nsoftware.core.j2cs.RandomAccessFile _localfilestream = null;
		
		protected internal String _domain = ipe81cg.d;
		/// <summary>
		/// Running byte total that ek adds to and reports to e6; nothing in this class resets it.
		/// </summary>
		internal Int64 pu = 0;
		
		protected internal ipe81jn[] o = new ipe81jn[]{new ipe81jn(), new ipe81jn()};
		
		/// <summary>
		/// Created on the first NTLM computation and then reused by later calls on the same object.
		/// </summary>
		private nsoftware.Sys.Internal.Private.ipe81e _ntlmgenerator = null;
		
		/// <summary>
		/// Compared with bo() in dt to choose between the fallback values 2 and 1.
		/// </summary>
		internal int q = 0;
		#endregion
		
		internal ipe81c8(Object owner, Socket socket, Object context):base(owner, socket, context)
		{
         dv(60);
         x(true);
		}

		#region Protected Methods
		
		/// <summary>
		/// When setting.c() is true, the stored _domain is returned; otherwise setting.g() replaces
		/// it. Settings other than Domain go to the base.
		/// </summary>
		protected internal override String ez(ipe81dn setting)
		{
			if (setting.a("Domain"))
			{
				if (setting.c())
				{
					return _domain;
				}
				
				_domain = setting.g();
				return ipe81cg.d;
			}
			
			return base.ez(setting);
		}
		
		// compute ntlm proof for authentication
		internal String _computeNTLMEncoding(String domain, String hostname, String username, String password, String challenge)
		{
			if (_ntlmgenerator == null)
			{
				_ntlmgenerator = new nsoftware.Sys.Internal.Private.ipe81e(false);
			}
			
			try
			{
				// Any exception in decoding, generating or encoding is rethrown as ipe81dd code 0,
				// with the message taken from ipe81dd.c.
				byte[] message = ipe81bl.g(ipe81bl.d(challenge));
				
				// The generator receives both the caller's domain and the Domain setting; the
				// forwarding overload a passes ipe81cg.d as the caller's domain.
				byte[] response = _ntlmgenerator.a(domain, hostname, _domain, username, password, message);
				
				String encodedresponse = ipe81bl.a(ipe81bl.f(response));
				return encodedresponse.Replace(ipe81cg.g, ipe81cg.d);
			}
			catch (Exception e)
			{
				throw new ipe81dd(0, ipe81dd.c(e));
			}
		}
		
		
		/// <summary>
		/// oa takes be() unless that is 0, and then falls back on a comparison. With q left at 0, a
		/// bo() of 0 yields 2 and any other value yields 1.
		/// </summary>
		internal override void  dt()
		{
			oa = be();
			
			if (oa == 0)
			{
				oa = bo() == q ? 2 : 1;
			}
		}
		#endregion
		
		#region Public Methods
		
		public int getTimeout()
		{
			return _timeout;
		}
		public void  setTimeout(int value)
		{
			_timeout = value;
		}
		public String getOption()
		{
			return ((object) ps != null?ps:"");
		}
		public String getLocalFile()
		{
          return h;
		}
		/// <summary>
		/// A non-empty path clears j so the file becomes the receive target; an empty path leaves
		/// any stream already in j in use.
		/// </summary>
		public void  setLocalFile(String value)
		{
			h = ipe81bl.g(value);
			if (h.Length != 0)
			{
				j = null;
			}
		}
		
		/// <summary>
		/// Leaves h as it is. Because _addrecvbytes checks j first, the stream wins while both are
		/// set.
		/// </summary>
		public void  setLocalStreamDirect(nsoftware.core.j2cs.ipe81c stream)
		{
			j = stream;
		}
		/// <summary>
		/// While pt is set, uploads and _totalsendsize use this stream instead of a path.
		/// </summary>
		public void  setRemoteStreamDirect(nsoftware.core.j2cs.ipe81c stream)
		{
			pt = stream;
		}
		#endregion
		
		#region Package methods
		/// <summary>
		/// Declared with new, so it hides rather than overrides the base bd; a call through a
		/// base-typed reference runs only the base version and leaves al unchanged.
		/// </summary>
		internal new void  bd()
		{
			base.bd();
			al = 1;
		}
		
		internal void  _respond(String command, String trailer)
		{
			_done(command, null, trailer);
		}
		
		/// <summary>
		/// The parameters are joined to the command by one space unless they are null or empty, and
		/// then the trailer is appended. For example, ("RETR", "a.txt", t) sends "RETR a.txt"
		/// followed by t. A null command skips sending and only reads a reply.
		/// </summary>
		internal void  _done(String command, String parameters, String trailer)
		{
			if (command != null)
			{
				if (parameters != null && parameters.Length > 0)
					command = command + " " + parameters;
				
				_checkaddcrlf(command + trailer);
			}
			
			_readresponse();
		}
		
		/// <summary>
		/// Sends through the same encoding as _addcrlf but with the caller's mode and no target, so
		/// the bytes go to base.a.
		/// </summary>
		internal void  _info(String text, int mode)
		{
			this._addbytes(((ipe81cg)this).t.a(text), mode);
		}
		
		internal void  _checkaddcrlf(String text)
		{
			this._addcrlf(text, ((nsoftware.core.j2cs.ipe81c) null));
		}
		
		/// <summary>
		/// Uses mode 1, which in _addbytes stops progress counting when a target stream is given.
		/// </summary>
		internal void  _addcrlf(String text, nsoftware.core.j2cs.ipe81c target)
		{
			this._addbytes(((ipe81cg)this).t.a(text), 1, target);
		}
		
		internal void  _checkaddbytes(byte[] data)
		{
			this._addbytes(data, 1);
		}
		
		private void  _addbytes(byte[] data, int mode)
		{
          this._addbytes(data, 0, data.Length, mode, (nsoftware.core.j2cs.ipe81c) null);
		}
		
		internal void _addbytes(byte[] data, int mode, nsoftware.core.j2cs.ipe81c target)
		{
         this._addbytes(data, 0, data.Length, mode, target);
		}
      /// <summary>
      /// With a target, the bytes are written to it and counted through ek unless mode is 1, and an
      /// IOException becomes ipe81dd 304. Without a target, the bytes and the mode go to base.a.
      /// </summary>
      internal void _addbytes(byte[] data, int offset, int count, int mode, nsoftware.core.j2cs.ipe81c target)
      {
         if (target != null)
         {
            try
            {
               target.d1(data, offset, count);
               if (mode != 1) this.ek(count, data);
            }
            catch (System.IO.IOException e)
            {
               throw new ipe81dd(304, e.Message);
            }
         }
         else
         {
            base.a(data, offset, count, mode);
         }
      }

		/// <summary>
		/// The lock on x keeps concurrent callers from connecting twice. The method returns at once
		/// when bf() is true, the same check whose false result makes _readresponse throw
		/// Connection closed.
		/// </summary>
		internal void  _connect()
		{
			lock (((ipe81cg)this).x)
			{
				if (bf())
					return ;
				
				r(false);
				_inbuffer.c();
				c(true, true);
			}
		}
		
		/// <summary>
		/// Null or empty text returns ipe81cg.d. Otherwise padding makes sure a CRLFCRLF exists,
		/// and end marks the first one. For example, "a\r\nb" pads to "a\r\nb\r\n\r\n", so end is 4
		/// and ipe81bl.a gets 0 and 6.
		/// </summary>
		protected internal static String _getprettyparams(String text)
		{
			if (((object) text == null) || text.Length == 0)
				return ipe81cg.d;
			
			String padded = (text.EndsWith("\r")?text + "\n\r\n":text + "\r\n" + "\r\n");
			int end = padded.IndexOf("\r\n\r\n");
			
			return ipe81bl.a(padded, 0, end + 2);
		}
		
		internal byte[] _doCRAMMD5Response(byte[] challenge, String username, String password)
		{
			ipe81fn codec = new ipe81fn(null, ((ipe81cg)this).x);
			codec.wt = 1;
			codec.a(challenge);
			codec.u();
			
			// The HMAC-MD5 is keyed with the password bytes and taken over the challenge bytes
			// that the codec returns from ai().
			byte[] digest = new HmacMd5(ipe81bl.e(password)).a(codec.ai());
			
			String hex = ipe81cg.d;            
			for (int index = 0; index < digest.Length; index++)
			{
				// The byte is masked to 0-255, and a one-character part gets a leading 0, so each
				// byte adds two characters.
				String part = ipe81bl.b(digest[index] & 0xff).ToLower();
				hex += (part.Length == 1?"0" + part:part);
			}
			// Builds the CRAM-MD5 reply form: the user name, one space, then the digest text.
			codec.b(ipe81bl.e(username + " " + hex));
			
			codec.x();
			return codec.w();
		}
		
		protected internal bool _localtargetavailable()
		{
			return ((j != null) || (h.Length != 0));
		}
		
		/// <summary>
		/// Returns 0 when neither pt nor g is set. With pt, it gives the remaining bytes of li (for
		/// example, length 1000 at position 200 gives 800). It falls back to fh() when li is null
		/// or throws an IOException, and returns 0 on any other failure. Otherwise it gives the
		/// size of file g, or throws 303 when j() is false.
		/// </summary>
		protected internal Int64 _totalsendsize()
		{
			if ((pt == null) && (((object) g == null)  || g.Length == 0))
				return 0;
			
			if (pt != null)
			{
				try
				{
					try
					{
						if (pt.li != null)
						{
							return (pt.li.Length) - (pt.li.Position);
						}
					}
					catch (System.IO.IOException)
					{
					}
					
					return pt.fh();
				}
				catch (Exception)
				{
					return 0;
				}
			}
			
			nsoftware.core.j2cs.ipe81p file = new nsoftware.core.j2cs.ipe81p(g);
			if (file.j())
			{
				return file.c();
			}
			
			throw new ipe81dd(303, "Specified file does not exist.");
		}
		
		/// <summary>
		/// At offset 0, an existing file at h is deleted before opening, so old bytes cannot remain
		/// past the end of new content. A positive offset keeps the file and passes the offset to a
		/// and then to b.
		/// </summary>
		protected internal virtual void  _openfilecontent(long offset)
		{
			try
			{
				if (offset == 0)
				{
					if (System.IO.File.Exists(h))
						System.IO.File.Delete(h);
				}
				
				_localfilestream = new nsoftware.core.j2cs.RandomAccessFile(h, "w");
				_localfilestream.a(offset);
				if (offset > 0)
					_localfilestream.b(offset);
			}
			catch (System.IO.IOException)
			{
				ipe81dd error = new ipe81dd(304, "Cannot open/write file \"" + h + "\".");
				switch (_localfilemode)
				{
					case 0:
						throw error;
					case 1:
						((ipe81cg)this).f(error);
						break;
				}
			}
		}
		
		protected internal void  _addreceivebytes(byte[] data, byte[] trailer)
		{
			this._addrecvbytes(data, 0, data.Length, trailer);
		}
		
		/// <summary>
		/// With neither j nor a file stream open, the data is dropped without error. A non-empty
		/// trailer follows each chunk, and trailer must be non-null. On a write failure the local
		/// target is closed before 304 is thrown.
		/// </summary>
		protected internal void  _addrecvbytes(byte[] data, int offset, int count, byte[] trailer)
		{
			if (j != null)
			{
				try
				{
					j.d1(data, offset, count);
					
					if (trailer.Length > 0)
					{
						j.d0(trailer);
					}
				}
				catch (System.IO.IOException)
				{
					_closelocalstreamifnecessary();
					throw new ipe81dd(304, "Cannot write to local stream.");
				}
			}
			else if (_localfilestream != null)
			{
				try
				{
					_localfilestream.a(data, offset, count);
					
					if (trailer.Length > 0)
					{
						_localfilestream.a(trailer);
					}
				}
				catch (System.IO.IOException)
				{
					_closelocalstreamifnecessary();
					throw new ipe81dd(304, "Cannot write file \"" + h + "\".");
				}
			}
		}
		
		/// <summary>
		/// j is closed only when df() is true, and the field itself is kept. The file stream is
		/// closed with errors ignored and always set to null.
		/// </summary>
		protected internal void  _closelocalstreamifnecessary()
		{
			
			if ((j != null) && df())
			{
				try
				{
					j.d3();
				}
				catch (System.IO.IOException)
				{
				}
			}
			
			if (_localfilestream != null)
			{
				try
				{
					_localfilestream.b();
				}
				catch (System.IO.IOException)
				{
					// just swallow
				}
				finally
				{
					_localfilestream = null;
				}
			}
		}
		
		/// <summary>
		/// The path is used only when pt is null.
		/// </summary>
		protected internal void  _uploadstreamtofile(String path, int mode, int filemode, bool append, nsoftware.core.j2cs.ipe81c target)
		{
			if (pt == null)
				_uploadfiletofile(path, mode, filemode, append, target);
			else
				_uploadstreamtofile(pt, mode, filemode, append, target);
		}
		
		/// <summary>
		/// filemode 1 wraps the file in CrLfTextReader; other values send its raw bytes. If opening
		/// fails, source stays null, and the exception from d3 in the finally block is caught
		/// there.
		/// </summary>
		protected internal void  _uploadfiletofile(String path, int mode, int filemode, bool append, nsoftware.core.j2cs.ipe81c target)
		{	
			nsoftware.core.j2cs.ipe81c source = null;
			
			try
			{
				try
				{
					source = new nsoftware.core.j2cs.ipe81b(path);
					
					if (filemode == 1)
					{
						source = new CrLfTextReader(source);
					}
					
					_uploadstreamtofile(source, mode, filemode, append, target);
				}
				catch (System.IO.IOException)
				{
					throw new ipe81dd(303, "Cannot open file \"" + h + "\".");
				}
			}
			finally
			{
				try
				{
					source.d3();
				}
				catch (Exception)
				{
				}
			}
		}
		
		/// <summary>
		/// After the copy, source is closed when pt is null or df() is true. Otherwise a set pt
		/// stays open.
		/// </summary>
		protected internal void  _uploadstreamtofile(nsoftware.core.j2cs.ipe81c source, int mode, int filemode, bool append, nsoftware.core.j2cs.ipe81c target)
		{
			try
			{
				_uploadbytestodatastream(source, mode, target);
			}
			finally
			{
				if (pt == null || df())
				{
					try
					{
						source.d3();
					}
					catch (Exception)
					{
					}
				}
			}
		}
		
		/// <summary>
		/// The loop ends only when fj returns -1. A read IOException becomes 305, and each chunk,
		/// including a zero-length one, goes to _addbytes with the caller's mode and target.
		/// </summary>
		private void  _uploadbytestodatastream(nsoftware.core.j2cs.ipe81c source, int mode, nsoftware.core.j2cs.ipe81c target)
		{
			byte[] buffer = new byte[di()];
			
			while (true)
			{
				int count;
				try
				{
					count = source.fj(buffer, 0, buffer.Length);
				}
				catch (System.IO.IOException e)
				{
					throw new ipe81dd(305, e.Message);
				}
				
				if (count == - 1)
				{
					return;
				}
				
				_addbytes(buffer, 0, count, mode, target);
			}
		}
		
		// returns true if a full line was read
		internal bool _readFullLine()
		{
			// With a terminator from dd(), the line ends where _inbuffer.b places it. With an
			// empty terminator, the fixed length dc() is used once the buffer holds at least that
			// many bytes. For example, with a 2-byte terminator at 6, six bytes are decoded into
			// ps and 8 is passed to _inbuffer.a.
			int lineend = - 1;
			int terminatorlength = 0;
			
			byte[] terminator = dd();
			
			if (terminator.Length > 0)
			{
				lineend = _inbuffer.b(terminator);
				terminatorlength = terminator.Length;
			}
			else if (dc() <= _inbuffer.a())
			{
				lineend = dc();
			}
			
			if (lineend != - 1)
			{
				byte[] contents = _inbuffer.d();
				ps = _decodeline(contents, 0, lineend);
				
				_inbuffer.a(0, lineend + terminatorlength);
				
				return true;
			}
			
			return false;
		}
		
		internal virtual void  _readresponse()
		{
			d8();
			ps = null;
			
			// A line already in the buffer is taken without waiting. Otherwise dv() repeats until
			// ps is set, and it throws the stored error u, or 32000 when u is null, once bf() is
			// false.
			if (_inbuffer.a() <= 0 || !_readFullLine())
			{
				r(true);
				ds(0);
				
				while ((object) ps == null)
				{
					if (!bf())
					{
						throw ((ipe81cg)this).u == null ? new ipe81dd(32000, "Connection closed.") : ((ipe81cg)this).u;
					}
					
					dv();
				}
			}
		}
		
		protected internal virtual String _decodeline(byte[] data, int offset, int count)
		{
			return ipe81bl.b(data, offset, count);
		}
		
      public override void e4(byte[] data, bool complete)
      {
         // Complete data arriving with an empty buffer is decoded directly as one line. Otherwise
         // it is buffered, ipe81cg.l is added when complete, and r(false) runs only after a full
         // line was taken.
         if (_inbuffer.a() == 0 && complete)
         {
            ps = _decodeline(data, 0, data.Length);
         }
         else
         {
            _inbuffer.e(data);

            if (complete)
            {
               _inbuffer.d(ipe81cg.l);
            }

            if (!_readFullLine())
            {
               return;
            }
         }

         r(false);
      }
		
		/// <summary>
		/// Counting stops once an error u is stored. pu is cumulative, so chunks of 100 and then 50
		/// report 100 and then 150, with direction 0.
		/// </summary>
		public override void  ek(int count, byte[] data)
		{
			if (((ipe81cg)this).u == null)
			{
				pu += count;
				e6(0, pu, data);
			}
		}
		
		/// <summary>
		/// e8, e9, e5, e6 and e7 do nothing here; their effect comes only from overrides.
		/// </summary>
		public override void  e8(int direction, String text)
		{
		}
		
		public virtual void  e9(int direction, String text)
		{
		}
		
		public virtual void  e5(int direction)
		{
		}
		
		public virtual void  fireTransfer(int direction, long bytestransferred, byte[] data, int offset, int count)
		{
			e6(direction, bytestransferred, ipe81bl.h(data, offset, count));
		}
		
		public virtual void  e6(int direction, long bytestransferred, byte[] data)
		{
		}
		
		public virtual void  e7(int direction)
		{
		}

		// The authentication mechanism of the protocol (POP3: 0 USER/PASS, 1 CRAM-MD5, 2 APOP, 3 NTLM;
		// SMTP: 0 LOGIN, 1 CRAM-MD5, 2 NTLM).
		protected internal int m = 0;

		public int ck()
		{
			return m;
		}

		public void n(int value)
		{
			m = value;
		}

		// The members under the names the protocol clients call.
		internal void c(String command, String parameters, String trailer) { _done(command, parameters, trailer); }
		internal void f(String command, String trailer) { _respond(command, trailer); }
		internal void cp() { _readresponse(); }
		internal void co() { _connect(); }
		internal void bc(String text) { _checkaddcrlf(text); }
		internal void c(byte[] data) { _checkaddbytes(data); }
		public String cn() { return getOption(); }
		public void am(String value) { setLocalFile(value); }
		public String cl() { return getLocalFile(); }
		public void e(nsoftware.core.j2cs.ipe81c stream) { setLocalStreamDirect(stream); }
		public void f(nsoftware.core.j2cs.ipe81c stream) { setRemoteStreamDirect(stream); }
		internal static String a(String text) { return _getprettyparams(text); }
		internal byte[] a(byte[] challenge, String username, String password) { return _doCRAMMD5Response(challenge, username, password); }
		/// <summary>
		/// The domain argument is fixed to ipe81cg.d, so only the Domain setting varies the domain
		/// the generator sees.
		/// </summary>
		internal String a(String scheme, String username, String password, String hostname, String challenge) { return _computeNTLMEncoding(ipe81cg.d, hostname, username, password, challenge); }
		internal void b(long offset) { _openfilecontent(offset); }
		internal void a(byte[] data, byte[] trailer) { _addreceivebytes(data, trailer); }
		internal void cq() { _closelocalstreamifnecessary(); }
		internal void a(String text, nsoftware.core.j2cs.ipe81c target) { _addcrlf(text, target); }
		internal void a(byte[] data, int mode, nsoftware.core.j2cs.ipe81c target) { _addbytes(data, mode, target); }
		internal void b(String path, int mode, int filemode, bool append, nsoftware.core.j2cs.ipe81c target) { _uploadstreamtofile(path, mode, filemode, append, target); }
		internal long cm() { return _totalsendsize(); }
		internal void a(int direction, long bytestransferred, byte[] data, int offset, int count) { fireTransfer(direction, bytestransferred, data, offset, count); }

		protected internal static byte[] pp = ipe81bl.d(" ");
		protected internal static byte[] pq = ipe81bl.d("-");
		
		internal static String[] CommandStates = new String[]{"CLIENT", "SERVER", "INFO"};
		#endregion
	}
}
