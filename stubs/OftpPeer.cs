// Stand-in for an OFTP responder (ODETTE FTP 1.2, 1.3, 1.4 and 2.0, RFC 5024): the partner that Oftpclient (engine ipe81f6) logs on
// to. No package registry serves an OFTP server, so the tests start this class in-process on 127.0.0.1 (port 0 = a free one). It speaks
// the exchange buffers as ipe81f6 frames and reads them (stream transmission header, SSRM, SSID, SECD/AUCH/AURP, SFID/SFPA/SFNA,
// DATA/CDT, EFID/EFPA/EFNA, CD, EERP/NERP/RTR, ESID), checks every field it gets, stores the files it receives in Received and sends
// the files it holds in Outbox. The OFTP 2.0 options (CMS signed, compressed and encrypted files, signed EERPs, secure authentication)
// are made and checked with its own keys through BouncyCastle; TLS (port 6619 style) through SslStream when TlsCertificate is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace OftpStub {
	// A virtual file the peer holds (Outbox) or got (Received). Data holds F and V files as lines, each record ended by CRLF.
	public class OftpFile {
		public string Name;
		public char Format = 'U';
		public int RecordSize;
		public DateTime Stamp = DateTime.Now;
		public byte[] Data;
		public int Security;            // 0 none, 1 encrypted, 2 signed, 3 both (OFTP 2.0)
		public bool Compress, SignedReceipt, Aes;
		public string Description = "";
		// Filled in by the peer: what the partner answered (SFNA/EFNA nn, EERP, NERP nn) or, for a received file, what the peer answered.
		public string Answer;
		public bool ReceiptSigned;      // the EERP carried a valid signature over the right hash
		public long Units, Records;     // octets and records as transmitted
		internal byte[] Sent;
		internal string Date, Time;
	}

	public class OftpPeer : IDisposable {
		public string SsidCode = "PEER", Password = "PEERPWD", PartnerSsidCode = "CLIENT", PartnerPassword = "CLIPWD";
		public string SfidCode = "PEER", PartnerSfidCode = "CLIENT";
		public int MaxLevel = 5, BufferSize = 4096, Credit = 99;
		public X509Certificate Certificate, PartnerCertificate;
		public AsymmetricKeyParameter Key;
		public System.Security.Cryptography.X509Certificates.X509Certificate2 TlsCertificate;
		public readonly List<OftpFile> Outbox = new List<OftpFile>(), Received = new List<OftpFile>();
		public readonly List<string> Log = new List<string>();   // "<X" received, ">X" sent, one entry an exchange buffer
		public string Error;                                      // reason of the last session the peer ended with ESID
		public int RetryLater;                                    // SFIDs the peer refuses with "retry later" before it takes one
		public int Port;
		TcpListener listener;
		readonly List<TcpClient> open = new List<TcpClient>();

		public void Start() {
			listener = new TcpListener(IPAddress.Loopback, Port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve() {
			while (true) {
				TcpClient c;
				try { c = listener.AcceptTcpClient(); } catch (Exception) { return; }
				lock (open) open.Add(c);
				new Thread(() => { new Session(this, c).Run(); lock (open) open.Remove(c); }) { IsBackground = true }.Start();
			}
		}

		public void Dispose() {
			if (listener != null) listener.Stop();
			lock (open) foreach (TcpClient c in open) c.Close();
		}

		internal void Note(string s) { lock (Log) Log.Add(s); }

		class End : Exception { }

		class Session {
			readonly OftpPeer p;
			readonly TcpClient tcp;
			Stream s;
			int level = 5, buf, credit;

			public Session(OftpPeer peer, TcpClient c) { p = peer; tcp = c; }
			bool V2 { get { return level == 5; } }
			bool V14 { get { return level >= 4; } }

			public void Run() {
				try {
					tcp.ReceiveTimeout = 30000;
					s = tcp.GetStream();
					if (p.TlsCertificate != null) {
						SslStream ssl = new SslStream(s);
						ssl.AuthenticateAsServer(p.TlsCertificate, false, SslProtocols.Tls12, false);
						s = ssl;
					}
					Send("IODETTE FTP READY \r");
					StartSession(Expect('X'));
					Listen();
				} catch (End) {
				} catch (Exception e) {
					if (p.Error == null) p.Error = e.Message;
				} finally {
					tcp.Close();
				}
			}

			// ---- exchange buffers: 0x10 + 24-bit length including the 4-byte header, then the command and its fields
			byte[] Read() {
				byte[] h = ReadFully(4);
				int len = h[1] << 16 | h[2] << 8 | h[3];
				if (h[0] != 0x10 || len <= 4) Fail(2, "Protocol violation");
				byte[] b = ReadFully(len - 4);
				p.Note("<" + (char)b[0]);
				return b;
			}

			// The initiator closing the connection ends the session.
			byte[] ReadFully(int n) {
				byte[] b = new byte[n];
				for (int got = 0, k; got < n; got += k)
					if ((k = s.Read(b, got, n - got)) <= 0) throw new End();
				return b;
			}

			byte[] Expect(char cmd) {
				byte[] b = Read();
				if (b[0] != cmd) Fail(2, "Protocol violation");
				return b;
			}

			void Send(params object[] parts) {
				MemoryStream m = new MemoryStream();
				m.Write(new byte[4], 0, 4);
				foreach (object o in parts) {
					byte[] b = o as byte[] ?? Bytes((string)o);
					m.Write(b, 0, b.Length);
				}
				byte[] x = m.ToArray();
				x[0] = 0x10; x[1] = (byte)(x.Length >> 16); x[2] = (byte)(x.Length >> 8); x[3] = (byte)x.Length;
				s.Write(x, 0, x.Length);
				s.Flush();
				p.Note(">" + (char)x[4]);
			}

			// ESID with a reason code; the session ends.
			void Fail(int reason, string text) {
				p.Error = reason.ToString("00") + " " + text;
				try {
					Send("F", reason.ToString("00"), Reason(text), "\r");
				} catch (Exception) {
				}
				throw new End();
			}

			static byte[] Bytes(string t) {
				byte[] b = new byte[t.Length];
				for (int i = 0; i < t.Length; i++) b[i] = (byte)t[i];
				return b;
			}

			string Str(byte[] b, int off, int len) {
				if (off < 0 || len < 0 || off + len > b.Length) Fail(6, "Command contained invalid data");
				char[] c = new char[len];
				for (int i = 0; i < len; i++) c[i] = (char)b[off + i];
				return new string(c);
			}

			long Digits(byte[] b, int off, int len) {
				string t = Str(b, off, len);
				long v = 0;
				foreach (char c in t) {
					if (c < '0' || c > '9') Fail(6, "Command contained invalid data");
					v = v * 10 + (c - '0');
				}
				return v;
			}

			static string Pad(string t, int n) { return t.Length >= n ? t.Substring(0, n) : t.PadRight(n); }
			static string Num(long v, int n) { return v.ToString().PadLeft(n, '0'); }

			// The reason text OFTP 2.0 adds to a refusal, with its length.
			string Reason(string text) { return V2 ? Num(text.Length, 3) + text : ""; }
			static byte[] Len2(byte[] b) { return new byte[] { (byte)(b.Length >> 8), (byte)b.Length }; }

			// ---- SSID both ways, then secure authentication (SECD, AUCH, AURP in both directions)
			void StartSession(byte[] b) {
				int lv = (int)Digits(b, 1, 1);
				if (lv != 1 && lv != 2 && lv != 4 && lv != 5) Fail(10, "Mode or capabilities incompatible");
				level = lv;
				if (b.Length < 61) Fail(6, "Command contained invalid data");
				if (Str(b, 2, 25).Trim() != p.PartnerSsidCode) Fail(3, "User code not known");
				if (Str(b, 27, 8).Trim() != p.PartnerPassword) Fail(4, "Invalid password");
				long sdeb = Digits(b, 35, 5);
				if (sdeb < 128) Fail(7, "Exchange Buffer size error");
				string sr = Str(b, 40, 1);
				if (sr != "B" && sr != "S" && sr != "R") Fail(6, "Command contained invalid data");
				long cred = Digits(b, 44, 3);
				if (cred < 1) Fail(6, "Command contained invalid data");
				bool auth = V2 && Str(b, 47, 1) == "Y";
				if (auth && (p.Key == null || p.PartnerCertificate == null)) Fail(12, "Secure authentication requirements incompatible");
				level = Math.Min(lv, p.MaxLevel);
				buf = (int)Math.Min(sdeb, p.BufferSize);
				credit = (int)Math.Min(cred, p.Credit);
				Send("X", level.ToString(), Pad(p.SsidCode, 25), Pad(p.Password, 8), Num(buf, 5), sr == "S" ? "R" : sr == "R" ? "S" : "B",
					"N", "N", "N", Num(credit, 3), V2 ? (auth ? "Y" : "N") + "    " : "     ", Pad("", 8), "\r");
				if (!auth) return;
				Expect('J');
				byte[] challenge = new byte[20];
				new SecureRandom().NextBytes(challenge);
				byte[] cms = Envelop(challenge, true);
				Send("A", Len2(cms), cms);
				b = Expect('S');
				if (b.Length != 21 || !Same(b, 1, challenge)) Fail(11, "Invalid challenge response");
				Send("J");
				b = Expect('A');
				int n = b.Length > 3 ? b[1] << 8 | b[2] : -1;
				if (n != b.Length - 3) Fail(6, "Command contained invalid data");
				byte[] plain = null;
				try { plain = Decrypt(Sub(b, 3, n)); } catch (Exception) { Fail(11, "Invalid challenge response"); }
				Send("S", plain);
			}

			// ---- listener loop: the initiator speaks
			void Listen() {
				while (true) {
					byte[] b = Read();
					switch ((char)b[0]) {
						case 'H': ReceiveFile(b); break;
						case 'R': Speak(); break;
						case 'E': case 'N': EndResponse(b); break;
						case 'F': return;
						default: Fail(1, "Command not recognised"); break;
					}
				}
			}

			// SFID field offsets (after the command byte at 0) as the version lays them out
			int DateOff { get { return V14 ? 30 : 36; } }
			int DateLen { get { return V14 ? 8 : 6; } }
			int TimeLen { get { return V14 ? 10 : 6; } }

			DateTime ParseStamp(string date, string time) {
				DateTime d = DateTime.MinValue;
				string t = V14 ? date + time.Substring(0, 6) : date + time;
				if ((V14 && !IsDigits(time.Substring(6))) || !DateTime.TryParseExact(t, V14 ? "yyyyMMddHHmmss" : "yyMMddHHmmss",
					System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d))
					Fail(6, "Command contained invalid data");
				return d;
			}

			static bool IsDigits(string t) { foreach (char c in t) if (c < '0' || c > '9') return false; return true; }

			void ReceiveFile(byte[] b) {
				OftpFile f = new OftpFile();
				f.Name = Str(b, 1, 26).Trim();
				f.Date = Str(b, DateOff, DateLen);
				f.Time = Str(b, DateOff + DateLen, TimeLen);
				f.Stamp = ParseStamp(f.Date, f.Time);
				string dest = Str(b, 56, 25).Trim(), orig = Str(b, 81, 25).Trim();
				f.Format = Str(b, 106, 1)[0];
				f.RecordSize = (int)Digits(b, 107, 5);
				bool env = false;
				if (V2) {
					Digits(b, 112, 13); Digits(b, 125, 13); Digits(b, 138, 17);
					f.Security = (int)Digits(b, 155, 2);
					Digits(b, 157, 2);
					f.Compress = Digits(b, 159, 1) == 1;
					env = Digits(b, 160, 1) == 1;
					f.SignedReceipt = Str(b, 161, 1) == "Y";
					f.Description = Str(b, 165, (int)Digits(b, 162, 3));
				} else {
					Digits(b, 112, 7); Digits(b, 119, 9);
				}
				string refuse = null;
				if (f.Name.Length == 0) refuse = "01Invalid filename";
				else if (dest != p.SfidCode) refuse = "02Invalid destination";
				else if (orig != p.PartnerSfidCode) refuse = "03Invalid origin";
				else if ("UTFV".IndexOf(f.Format) < 0) refuse = "04Invalid storage record format";
				else if ((f.Format == 'F' || f.Format == 'V') && f.RecordSize == 0) refuse = "05Maximum record length not supported";
				else if (f.Security > 3 || env != (f.Security > 0 || f.Compress)) refuse = "99Enveloping format does not match";
				else if ((f.Security & 1) != 0 && p.Key == null) refuse = "16Encrypted file not allowed";
				else if ((f.Security & 2) != 0 && p.PartnerCertificate == null) refuse = "19Signed file not allowed";
				else if (f.SignedReceipt && p.Key == null) refuse = "99Signed EERP not possible";
				else if (p.RetryLater > 0) { p.RetryLater--; refuse = "99Retry later"; }
				if (refuse != null) {
					f.Answer = "SFNA " + refuse.Substring(0, 2);
					lock (p.Received) p.Received.Add(f);
					Send("3", refuse.Substring(0, 2), refuse == "99Retry later" ? "Y" : "N", Reason(refuse.Substring(2)));
					return;
				}
				Send("2", Num(0, V2 ? 17 : 9));
				MemoryStream data = new MemoryStream(), rec = new MemoryStream();
				List<byte[]> records = new List<byte[]>();
				int count = 0;
				while (true) {
					b = Read();
					if (b[0] == 'T') break;
					if (b[0] != 'D') Fail(2, "Protocol violation");
					if (b.Length > buf) Fail(7, "Exchange Buffer size error");
					for (int i = 1; i < b.Length; ) {
						int h = b[i++], n = h & 63;
						if (i + n > b.Length) Fail(2, "Protocol violation");
						data.Write(b, i, n);
						rec.Write(b, i, n);
						i += n;
						if ((h & 0x80) != 0) { records.Add(rec.ToArray()); rec.SetLength(0); }
					}
					if (++count % credit == 0) Send("C  ");
				}
				f.Sent = data.ToArray();
				f.Records = Digits(b, 1, V2 ? 17 : 9);
				f.Units = Digits(b, V2 ? 18 : 10, V2 ? 17 : 12);
				string efna = null;
				if (f.Units != f.Sent.Length) efna = "11Invalid byte count";
				else if (!env && (f.Format == 'F' || f.Format == 'V')) {
					if (f.Records != records.Count) efna = "10Invalid record count";
					foreach (byte[] r in records)
						if (f.Format == 'F' ? r.Length != f.RecordSize : r.Length > f.RecordSize) efna = "10Invalid record length";
				}
				if (efna != null) {
					f.Answer = "EFNA " + efna.Substring(0, 2);
					lock (p.Received) p.Received.Add(f);
					Send("5", efna.Substring(0, 2), Reason(efna.Substring(2)));
					return;
				}
				string nerp = null;
				byte[] content = f.Sent;
				if (env) {
					if ((f.Security & 1) != 0) {
						try { content = Decrypt(content); } catch (Exception) { nerp = "33File decryption failed"; }
					}
					if (nerp == null && f.Compress) {
						try { content = new CmsCompressedData(content).GetContent(); } catch (Exception) { nerp = "32File decompression failed"; }
					}
					if (nerp == null && (f.Security & 2) != 0) {
						try { content = Verify(content); } catch (Exception) { nerp = "31File signature not valid"; }
					}
					if (nerp == null && f.Format == 'V') {
						records.Clear();
						for (int i = 0; i < content.Length; ) {
							int n = i + 2 <= content.Length ? content[i] << 8 | content[i + 1] : -1;
							if (n < 0 || i + 2 + n > content.Length) { nerp = "34File processing failed"; break; }
							records.Add(Sub(content, i + 2, n));
							i += 2 + n;
						}
					}
				}
				if ((f.Format == 'F' || f.Format == 'V') && !(env && f.Format == 'F')) {
					MemoryStream lines = new MemoryStream();
					foreach (byte[] r in records) { lines.Write(r, 0, r.Length); lines.Write(new byte[] { 13, 10 }, 0, 2); }
					content = lines.ToArray();
				}
				f.Data = content;
				f.Answer = nerp == null ? "EERP" : "NERP " + nerp.Substring(0, 2);
				lock (p.Received) p.Received.Add(f);
				Send("4Y");
				Expect('R');
				// the end-to-end response goes back to the file's origin: destination and origin swap
				string head = Pad(f.Name, 26) + (V14 ? "   " : Pad("", 9)) + f.Date + f.Time;
				if (nerp == null)
					Send("E", head, Pad("", 8), Pad(p.PartnerSfidCode, 25), Pad(p.SfidCode, 25), V2 ? Receipt(f) : new byte[0]);
				else
					Send("N", Pad(f.Name, 26), Pad("", 6), f.Date, f.Time, Pad(p.PartnerSfidCode, 25), Pad(p.SfidCode, 25), Pad(p.SfidCode, 25),
						nerp.Substring(0, 2), Num(nerp.Length - 2, 3), nerp.Substring(2), Receipt(f));
				Expect('P');
				Send("R");
			}

			// EERPHSHL, EERPHSH, EERPSIGL, EERPSIG: SHA-1 of the data as transmitted, signed over the fields and the hash
			byte[] Receipt(OftpFile f) {
				if (!f.SignedReceipt) return new byte[4];
				byte[] hash = DigestUtilities.CalculateDigest("SHA-1", f.Sent);
				string fields = Pad(f.Name, 26) + f.Date + f.Time + Pad(p.PartnerSfidCode, 25) + Pad(p.SfidCode, 25);
				byte[] sig = Sign(Cat(Bytes(fields), hash));
				return Cat(Cat(Len2(hash), hash), Cat(Len2(sig), sig));
			}

			// The client speaks again (EERP or NERP for a file the peer sent); RTR answers it.
			void EndResponse(byte[] b) {
				string name = Str(b, 1, 26).Trim();
				string date = b[0] == 'E' ? Str(b, DateOff, DateLen) : Str(b, 33, 8);
				string time = b[0] == 'E' ? Str(b, DateOff + DateLen, TimeLen) : Str(b, 41, 10);
				OftpFile f = null;
				lock (p.Outbox)
					foreach (OftpFile o in p.Outbox)
						if (o.Answer == "EFPA" && o.Name == name && o.Date == date && o.Time == time) f = o;
				if (f == null) Fail(6, "Command contained invalid data");
				if (b[0] == 'N') {
					f.Answer = "NERP " + Str(b, 126, 2);
				} else {
					if (Str(b, 56, 25).Trim() != p.SfidCode || Str(b, 81, 25).Trim() != p.PartnerSfidCode) Fail(6, "Command contained invalid data");
					if (V2 && b.Length > 108 && (b[106] << 8 | b[107]) > 0) {
						int hl = b[106] << 8 | b[107];
						byte[] hash = Sub(b, 108, hl);
						int sl = b.Length > 110 + hl ? b[108 + hl] << 8 | b[109 + hl] : -1;
						if (sl < 0 || 110 + hl + sl > b.Length) Fail(6, "Command contained invalid data");
						string fields = Pad(name, 26) + date + time + Str(b, 56, 25) + Str(b, 81, 25);
						try {
							byte[] signed = Verify(Sub(b, 110 + hl, sl));
							f.ReceiptSigned = Same(hash, 0, DigestUtilities.CalculateDigest("SHA-1", f.Sent))
								&& Same(signed, 0, Cat(Bytes(fields), hash)) && signed.Length == fields.Length + hash.Length;
						} catch (Exception) {
							f.ReceiptSigned = false;
						}
					}
					f.Answer = "EERP";
				}
				Send("P");
			}

			// ---- speaker: the client gave the turn with CD; send the held files, or give the turn back
			void Speak() {
				OftpFile f;
				while ((f = Next()) != null) {
					if (SendFile(f)) return;
				}
				Send("R");
			}

			OftpFile Next() {
				lock (p.Outbox)
					foreach (OftpFile o in p.Outbox)
						if (o.Answer == null) return o;
				return null;
			}

			// Returns true when the client asked for the turn (EFPA Y) and got it.
			bool SendFile(OftpFile f) {
				bool env = V2 && (f.Security > 0 || f.Compress);
				List<byte[]> records = new List<byte[]>();
				if (f.Format == 'F' || f.Format == 'V') {
					foreach (string line in new StreamReader(new MemoryStream(f.Data), System.Text.Encoding.GetEncoding(28591)).ReadToEnd()
						.Replace("\r\n", "\n").TrimEnd('\n').Split('\n')) {
						string r = f.Format == 'F' ? Pad(line, f.RecordSize) : line;
						if (r.Length > f.RecordSize) r = r.Substring(0, f.RecordSize);
						records.Add(Bytes(r));
					}
				}
				byte[] payload = f.Data;
				if (env) {
					if (f.Format == 'V') {
						MemoryStream m = new MemoryStream();
						foreach (byte[] r in records) { m.Write(Len2(r), 0, 2); m.Write(r, 0, r.Length); }
						payload = m.ToArray();
					}
					if ((f.Security & 2) != 0) payload = Sign(payload);
					if (f.Compress) payload = new CmsCompressedDataGenerator().Generate(new CmsProcessableByteArray(payload), CmsCompressedDataGenerator.ZLib).GetEncoded();
					if ((f.Security & 1) != 0) payload = Envelop(payload, f.Aes);
				}
				if (env || (f.Format != 'F' && f.Format != 'V')) { records.Clear(); records.Add(payload); }
				else f.Records = records.Count;
				f.Date = V14 ? f.Stamp.ToString("yyyyMMdd") : f.Stamp.ToString("yyMMdd");
				f.Time = V14 ? f.Stamp.ToString("HHmmss") + Num(f.Stamp.Ticks / 1000 % 10000, 4) : f.Stamp.ToString("HHmmss");
				long size = 0;
				foreach (byte[] r in records) size += r.Length;
				string fields = Pad(f.Name, 26) + (V14 ? "   " : Pad("", 9)) + f.Date + f.Time + Pad("", 8) + Pad(p.PartnerSfidCode, 25)
					+ Pad(p.SfidCode, 25) + f.Format + Num(f.RecordSize, 5);
				if (V2)
					fields += Num(size / 1024 + 1, 13) + Num(f.Data.Length / 1024 + 1, 13) + Num(0, 17) + Num(f.Security, 2)
						+ (f.Security > 0 || f.SignedReceipt ? (f.Aes ? "02" : "01") : "00") + (f.Compress ? "1" : "0") + (env ? "1" : "0")
						+ (f.SignedReceipt ? "Y" : "N") + Num(f.Description.Length, 3) + f.Description;
				else
					fields += Num(size / 1024 + 1, 7) + Num(0, 9);
				Send("H", fields);
				byte[] b = Read();
				if (b[0] == '3') { f.Answer = "SFNA " + Str(b, 1, 2); return false; }
				if (b[0] != '2') Fail(2, "Protocol violation");
				// DATA: subrecords of at most 63 octets, the end-of-record flag on each record's last one, buffers of the agreed size,
				// a CDT awaited after every credit buffers
				MemoryStream cur = new MemoryStream();
				cur.WriteByte((byte)'D');
				int count = 0;
				foreach (byte[] r in records) {
					int off = 0;
					do {
						if (cur.Length + 1 >= buf) count = Flush(cur, count);
						int n = Math.Min(Math.Min(63, r.Length - off), buf - (int)cur.Length - 1);
						bool eor = off + n == r.Length;
						cur.WriteByte((byte)((eor ? 0x80 : 0) | n));
						cur.Write(r, off, n);
						off += n;
						if (cur.Length >= buf) count = Flush(cur, count);
					} while (off < r.Length);
				}
				if (cur.Length > 1) count = Flush(cur, count);
				f.Sent = payload;
				if (!env && (f.Format == 'F' || f.Format == 'V')) {
					MemoryStream m = new MemoryStream();
					foreach (byte[] r in records) m.Write(r, 0, r.Length);
					f.Sent = m.ToArray();
				}
				f.Units = f.Sent.Length;
				Send("T", Num(f.Records, V2 ? 17 : 9), Num(f.Units, V2 ? 17 : 12));
				b = Read();
				if (b[0] == '5') { f.Answer = "EFNA " + Str(b, 1, 2); return false; }
				if (b[0] != '4') Fail(2, "Protocol violation");
				f.Answer = "EFPA";
				if (Str(b, 1, 1) != "Y") return false;
				Send("R");
				return true;
			}

			int Flush(MemoryStream cur, int count) {
				Send(cur.ToArray());
				cur.SetLength(0);
				cur.WriteByte((byte)'D');
				if (++count % credit == 0) Expect('C');
				return count;
			}

			// ---- CMS with the peer's own key and the partner's certificate
			byte[] Envelop(byte[] data, bool aes) {
				CmsEnvelopedDataGenerator g = new CmsEnvelopedDataGenerator();
				g.AddKeyTransRecipient(p.PartnerCertificate);
				return g.Generate(new CmsProcessableByteArray(data), aes ? NistObjectIdentifiers.IdAes256Cbc : PkcsObjectIdentifiers.DesEde3Cbc).GetEncoded();
			}

			byte[] Decrypt(byte[] cms) {
				foreach (RecipientInformation r in new CmsEnvelopedData(cms).GetRecipientInfos().GetRecipients())
					if (r.RecipientID.Match(p.Certificate)) return r.GetContent(p.Key);
				throw new CmsException("not a recipient");
			}

			byte[] Sign(byte[] data) {
				CmsSignedDataGenerator g = new CmsSignedDataGenerator();
				g.AddSigner(p.Key, p.Certificate, CmsSignedGenerator.DigestSha1);
				g.AddCertificates(CollectionUtilities.CreateStore(new List<X509Certificate> { p.Certificate }));
				return g.Generate(new CmsProcessableByteArray(data), true).GetEncoded();
			}

			// Checks every signer against the partner's certificate and returns the signed content.
			byte[] Verify(byte[] cms) {
				CmsSignedData sd = new CmsSignedData(cms);
				int n = 0;
				foreach (SignerInformation si in sd.GetSignerInfos().GetSigners()) {
					if (!si.Verify(p.PartnerCertificate)) throw new CmsException("bad signature");
					n++;
				}
				if (n == 0 || sd.SignedContent == null) throw new CmsException("nothing signed");
				MemoryStream m = new MemoryStream();
				sd.SignedContent.Write(m);
				return m.ToArray();
			}

			static byte[] Sub(byte[] b, int off, int n) { byte[] r = new byte[n]; Array.Copy(b, off, r, 0, n); return r; }
			static byte[] Cat(byte[] a, byte[] b) { byte[] r = new byte[a.Length + b.Length]; a.CopyTo(r, 0); b.CopyTo(r, a.Length); return r; }
			static bool Same(byte[] b, int off, byte[] x) {
				if (off + x.Length > b.Length) return false;
				for (int i = 0; i < x.Length; i++) if (b[off + i] != x[i]) return false;
				return true;
			}
		}
	}
}
