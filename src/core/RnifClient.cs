/*
 * Drives the sending side of an RNIF exchange over HTTP by wrapping two ipe81h6 messages. Nearly
 * every getter and setter forwards to requestMessage, and replyMessage is prepared by s() after
 * the request goes out. Custom headers collect in two parallel lists, which s() writes ahead of
 * the request message's own header text. Inherited event callbacks are relayed to the creator when
 * it implements ipe81fv. signerCert, replyCert, rnResponseType and rnifVersion are read once
 * inside s(), so they must be set before it runs.
 */
using System;
using nsoftware.core.j2cs;

namespace nsoftware.core {
	internal class RnifClient:ipe81jg {
		/* instance */
		private int rnResponseType = 0;
		/// <summary>
		/// Defaults to 1; c(int) accepts only 0 or 1.
		/// </summary>
		private int rnifVersion = 1;
		/// <summary>
		/// Stays null unless the constructor's first argument is an ipe81fv; while it is null,
		/// every event override below does nothing.
		/// </summary>
		private ipe81fv eventSink = null;
		/// <summary>
		/// headerNames and headerValues are parallel lists in which entry i of one pairs with entry
		/// i of the other, and a(string, string) keeps them the same length.
		/// </summary>
		private ipe81g headerNames = new ipe81g();
		private ipe81g headerValues = new ipe81g();
		private ipe81h6 requestMessage = null;
		private ipe81h6 replyMessage = null;
		private ipe81i signerCert = null;
		/// <summary>
		/// Used for the reply in s() when set; otherwise s() falls back to the request message's
		/// aq() certificate through ao().
		/// </summary>
		private ipe81i replyCert = null;

		/// <summary>
		/// Both messages are created from A_1 before bj(), because bj() calls into requestMessage.
		/// Any ipe81dd raised there is discarded, so construction still completes.
		/// </summary>
		public RnifClient(Object A_0, Object A_1) : base(A_0, A_1) {
			requestMessage = new ipe81h6(A_1);

			replyMessage = new ipe81h6(A_1);

			try { 
				bj();
			} catch (ipe81dd) {}

			if (A_0 is ipe81fv) {
				eventSink = (ipe81fv) A_0;
			}
		}

		public override void e2(int A_0, string A_1) {
			if (eventSink != null) {
				eventSink.a(A_0, A_1);
			}
		}
		
		public override void e3(int A_0, string A_1) {
			if (eventSink != null) {
				eventSink.b(A_0, A_1);
			}
		}

		public override void ac(string A_0, bool[] A_1) {
			if (eventSink != null) {
				eventSink.a(A_0, A_1);
			}
		}
		
		
		public override void ad(string A_0, string A_1, string A_2, string A_3, string A_4, bool A_5) {
			// Forwarded only while the base field u is null, so this callback goes silent once u
			// is set.
			if (eventSink != null && ((ipe81cg)this).u == null) {
				eventSink.a(A_0, A_1, A_2, A_3, A_4, A_5);
			}
		}
		
		public override void bd(int A_0, long A_1, int A_2, byte[] A_3) {
			if (eventSink != null) {
				eventSink.a(A_0, A_1, A_2, A_3);
			}
		}
		
		public override void eh(string A_0) {
			if (eventSink != null) eventSink.a(A_0);
		}

		public override void ed(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4) {
			if (eventSink != null) eventSink.a(A_0, A_1, A_2, A_3, A_4);
		}

		public override void e8(int A_0, string A_1) {
			if (eventSink != null) {
				eventSink.c(A_0, A_1);
			}
		}

		public ipe81g ak() {
			return requestMessage.d();
		}

		public string a8() {
			return requestMessage.e();
		}

		public int d() {
			return requestMessage.w();
		}

		public int ad() {
			return rnResponseType;
		}
		
		public int bb() {
			return rnifVersion;
		}

		public string a2() {
			return requestMessage.ao();
		}

		public ipe81i a6() {
			return requestMessage.j();
		}

		public ipe81i ao() {
			return requestMessage.aq();
		}

		public ipe81i g() {
			return replyCert;
		}

		public ipe81i ag() {
			return signerCert;
		}

		public string w() {
			return requestMessage.u();
		}

		public string l() {
			return requestMessage.au();
		}

		public string a3() {
			return requestMessage.i();
		}

		public string ax() {
			return requestMessage.be();
		}

		public string z() {
			return requestMessage.a1();
		}

		public string au() {
			return requestMessage.af();
		}

		public string u() {
			return requestMessage.bc();
		}

		public string a7() {
			return requestMessage.y();
		}

		public string y() {
			return requestMessage.am();
		}

		public string af() {
			return requestMessage.m();
		}

		public Boolean f() {
			return requestMessage.b();
		}

		public string a4() {
			return requestMessage.l();
		}

		public string k() {
			return requestMessage.ac();
		}
		
		public Boolean m() {
			return requestMessage.a9();
		}

		public string e() {
			return requestMessage.ag();
		}

		public string ab() {
			return requestMessage.bb();
		}

		public string bk() {
			return requestMessage.ak();
		}

		public Boolean av() {
			return requestMessage.bh();
		}

		public string i() {
			return requestMessage.a5();
		}

		public string ai() {
			return requestMessage.a8();
		}

		public string aa() {
			return requestMessage.aw();
		}

		public string x() {
			return requestMessage.a6();
		}

		public Boolean a1() {
			return requestMessage.f();
		}

		public string ap() {
			return requestMessage.ap();
		}

		public string ay() {
			return requestMessage.ae();
		}

		public string aq() {
			return requestMessage.a3();
		}

		public string al() {
			return requestMessage.h();
		}

		public string ae() {
			return requestMessage.aa();
		}

		public string ah() {
			return requestMessage.ah();
		}

		public int ac() {		
			return requestMessage.ba();
		}

		public string az() {		
			return requestMessage.al();
		}

		public string a9() {
			return requestMessage.g();
		}

		public string ba() {		
			return requestMessage.ai();
		}

		public string bn() {
			return requestMessage.s();
		}

		public ipe81g c() {
			return requestMessage.a();
		}

		public Boolean bm() {
			return requestMessage.ax();
		}

		public string j() {
			return requestMessage.bf();
		}

		public string h() {
			return requestMessage.an();
		}

		public string bl() {
			return requestMessage.x();
		}

		public void ar(string A_0) {
			requestMessage.ar(A_0);
		}

		public void d(int A_0) {
			requestMessage.b(A_0);
		}

		/// <summary>
		/// Accepts 0 or 1. Any other value, such as 2 or -1, throws ipe81dd 3004 and leaves the
		/// stored value unchanged.
		/// </summary>
		public void b(int A_0) {
			if (A_0 < 0 || A_0 >= 2) {
				throw new ipe81dd(3004, "Invalid response type value.");
			} else {
				rnResponseType = A_0;
			}
		}

		public void c(int A_0) {
			if (A_0 < 0 || A_0 >= 2) {
				throw new ipe81dd(3004, "Invalid RNIF version value.");
			} else {
				rnifVersion = A_0;
			}
		}

		public void ae(string A_0) {
			requestMessage.ah(A_0);
		}

		public void e(string A_0) {
			ba(A_0);
		}

		public string a5() {
			return b6();
		}

		public void d(ipe81i A_0) {
			requestMessage.b(A_0);
		}

		public void e(ipe81i A_0) {
			requestMessage.c(A_0);
		}

		public void a(ipe81i A_0) {
			replyCert = A_0;
		}

		/// <summary>
		/// Null is accepted, which clears the signer. A non-null certificate must pass i();
		/// otherwise ipe81dd 223 is thrown and the previous value is kept.
		/// </summary>
		public void b(ipe81i A_0) {
			if (A_0 == null || A_0.i()) {
				signerCert = A_0;
			} else {
				throw new ipe81dd(223, "SignerCert must have a private key.");
			}
		}


		public void a(string A_0) {
			requestMessage.c(A_0);
		}

		public void ap(string A_0) {
			requestMessage.ao(A_0);
		}

		public void x(string A_0) {
			requestMessage.aa(A_0);
		}

		public void aa(string A_0) {
			requestMessage.ad(A_0);
		}

		public void m(string A_0) {
			requestMessage.o(A_0);
		}

		public void ac(string A_0) {
			requestMessage.af(A_0);
		}

		public void n(string A_0) {
			requestMessage.p(A_0);
		}

		public void q(string A_0) {
			requestMessage.m(A_0);
		}

		public void o(string A_0) {
			requestMessage.q(A_0);
		}

		public void y(string A_0) {
			requestMessage.ab(A_0);
		}

		public void f(Boolean A_0) {
			requestMessage.g(A_0);
		}

		public void af(string A_0) {
			requestMessage.ai(A_0);
		}

		public void l(string A_0) {
			requestMessage.n(A_0);
		}

		public void b(Boolean A_0) {
			requestMessage.c(A_0);
		}

		public void aq(string A_0) {
			requestMessage.aq(A_0);
		}

		public void z(string A_0) {
			requestMessage.ac (A_0);
		}

		public void ab(string A_0) {
			requestMessage.t(A_0);
		}

		public void e(Boolean A_0) {
			requestMessage.e(A_0);
		}

		public void k(string A_0) {
			requestMessage.l(A_0);
		}

		public void ag(string A_0) {
			requestMessage.r(A_0);
		}

		public void c(string A_0) {
			requestMessage.i(A_0);
		}

		public void aj(string A_0) {
			requestMessage.al(A_0);
		}

		public void d(Boolean A_0) {
			requestMessage.h(A_0);
		}

		public void i(string A_0) {
			requestMessage.j(A_0);
		}

		public void ah(string A_0) {
			requestMessage.aj(A_0);
		}

		public void p(string A_0) {
			requestMessage.z(A_0);
		}

		public void t(string A_0) {
			requestMessage.v(A_0);
		}

		public void ai(string A_0) {
			requestMessage.ak(A_0);
		}

		public void j(string A_0) {
			requestMessage.k(A_0);
		}

		public void a(int A_0) {
			requestMessage.a(A_0);
		}

		public void ak(string A_0) {
			requestMessage.am(A_0);
		}

		public void w(string A_0) {
			requestMessage.y(A_0);
		}

		public void at(string A_0) {
			requestMessage.at(A_0);
		}

		public void ad(string A_0) {
			requestMessage.ag(A_0);
		}

		public void a(Boolean A_0) {
			requestMessage.f(A_0);
		}

		public void ao(string A_0) {
			requestMessage.an(A_0);
		}

		public void @as(string A_0) {
			requestMessage.@as(A_0);
		}

		public void v(string A_0) {
			requestMessage.ap(A_0);
		}

		/* set */
		protected internal override string ez(ipe81dn A_0) {
			// Handles named settings: when A_0.c() is true the call is a read that returns the
			// value, otherwise it stores A_0's value and the method returns "". The digest names
			// and HTTPStatusLine answer only reads. A write to one of them matches no later branch
			// and ends in base.ez, like any name not listed here.
			if (A_0.a("MessageDigestMD5") && A_0.c()) {
				return ipe81bl.b(requestMessage.az());
			}
			if (A_0.a("MessageDigestSHA1") && A_0.c()) {
				return ipe81bl.b(requestMessage.bg());
			}
			if (A_0.a("SignatureAlgorithm")) {
				if (A_0.c()) {
					return (requestMessage.ay());
				} else {
					requestMessage.ae(A_0.a());
				}
			} else {
				if (A_0.a("PrependMessageWithCRLF")) {
					// PrependMessageWithCRLF is answered entirely by the request message's ez, for
					// reads and writes alike.
					return requestMessage.ez(A_0);
				}
				if (A_0.a("HTTPStatusLine") && A_0.c()) {
					return by();
				}
				if (A_0.a("ContentIdWithBrackets")) {
					if (A_0.c()) {
						return ("" + requestMessage.z());
					} else {
						// Written to both messages, so the reply is handled with the same setting
						// as the request.
						requestMessage.d(A_0.e());
						replyMessage.d(A_0.e());
					}
				} else {
					if (A_0.a("IncludePrologueAndDTD")) {
						if (A_0.c()) {
							return ("" + requestMessage.bi());
						} else {
							requestMessage.a(A_0.e());
						}
					} else {
						if (A_0.a("FreeFormTextAttribute")) {
							if (A_0.c()) {
								return ("" + requestMessage.ab());
							} else {
								requestMessage.e(A_0.a());
							}
						} else {
							// property doesn't exist here, maybe in a base.
							return base.ez(A_0);
						}
					}
				}
			}

			return "";
		}
	
		/**
		 * Adds the specified name/value pair to HTTP request headers.
		*/
		public void a(string A_0, string A_1) {
			// A repeated name replaces its value at the existing position instead of adding a
			// second entry. For example, adding x-RN-Version twice still yields one line in
			// buildHeaders(). For the same reason, repeated s() calls do not duplicate the two
			// headers that s() adds.
			int index = headerNames.IndexOf(A_0);
			if (index == -1) {
				headerNames.Add(A_0);
				headerValues.Add(A_1);
			} else {
				headerValues.b(A_1,index);
			}
		}

		private string buildHeaders() {
			j2cs.ipe81j r = new j2cs.ipe81j();

			// Emits one "Name: Value" line per entry in insertion order, each ended by ipe81cg.g,
			// and indexes both lists with the same i.
			for (int i = 0; i < headerNames.a(); i++) {
				r.a(headerNames.b(i) + ": " + headerValues.b(i) + ipe81cg.g);
			}
			
			return (r.a());
		}

		public void s() {
			// The signer given to the request is whatever b(ipe81i) last stored, which may be
			// null.
			requestMessage.a(signerCert);

			if (rnifVersion == 0) {
				throw new ipe81dd(702, "Not yet implemented for Version 1.");
			}

			// Both headers go through a(string, string), so they replace any same-named header the
			// caller added. rnResponseType 0 maps to "sync" and 1 maps to "async".
			a("x-RN-Version", "RosettaNet/V02.00");
			a("x-RN-Response-Type", (rnResponseType == 0 ? "sync" : "async"));

			// requestMessage.c() runs before k() and ad() are read, so the header text and body
			// passed on below are taken after that call.
			requestMessage.c();
			
			// Custom headers come first, followed by the request message's own k() text, in the
			// single string given to a0.
			a0(buildHeaders() + requestMessage.k());

			b(requestMessage.ad());

			// The reply is set up only after b() has received the request body. replyMessage gets
			// a2(), then the base class's cb() and ch() values, then its certificate.
			replyMessage.a2();
			az(b6());
			replyMessage.w(cb());
			replyMessage.a(ch());
			if (replyCert != null) {
				replyMessage.a(replyCert);
			} else {
				replyMessage.a(ao());
			}
			// A synchronous exchange flags the reply true and runs a7() on it at once. An
			// asynchronous one flags it false and does not call a7().
			if (rnResponseType == 0) {
				replyMessage.b(true);
				replyMessage.a7();
			} else {
				replyMessage.b(false);
			}
		}

		public string b() {
			return cb();
		}

		
		public byte[] aw() {
			return ch();
		}

		/// <summary>
		/// Sets the base flag av and calls requestMessage.a2(). replyMessage is not touched here;
		/// s() calls its a2() separately.
		/// </summary>
		public void bj() {
			((ipe81g6)this).av = true;
			requestMessage.a2();
		}
	}
}
