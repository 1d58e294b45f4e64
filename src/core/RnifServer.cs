/*
 * Handles the receiving side of an RNIF exchange inside an ASP.NET request. An AspNetRequest reads
 * the incoming HTTP request, and ac() checks its x-RN-Version and x-RN-Response-Type headers and
 * loads it into rnMessage. i() then runs rnMessage.a7() and captures two digests, and y() writes
 * rnMessage back as the HTTP response through HttpContext.Current. ac() and i() throw ipe81dd 3001
 * until the request has been read. Most other methods forward a getter or setter to rnMessage, and
 * ez() exposes the extra settings by name.
 */
using System;
using System.Web;
using nsoftware.core.j2cs;

namespace nsoftware.core {

	internal class RnifServer:ipe81y {
		/// <summary>
		/// Set by ac() from the request's x-RN-Response-Type header: "sync" gives 0 and "async"
		/// gives 1.
		/// </summary>
		private int rnResponseType = 0;
		/// <summary>
		/// Set by ac() from x-RN-Version: the V01.01 value gives 0 and the V02.00 value gives 1.
		/// </summary>
		private int rnifVersion = 1;
		
		/// <summary>
		/// Sent as the response status by y() and changed through the HTTPStatusCode setting.
		/// </summary>
		private int httpStatusCode = 200; /* OK */

		private AspNetRequest httpRequest = null;
		/// <summary>
		/// Both digests start at ipe81cg.la, are reset to it by a5() and are replaced only by i().
		/// Reading them through ez() before i() therefore returns the encoded initial value.
		/// </summary>
		private byte[] md5Digest = ipe81cg.la;
		private byte[] sha1Digest = ipe81cg.la;
		private ipe81ih eventSink = null;
		private ipe81h6 rnMessage = null;
		
		/// <summary>
		/// h() passes this to httpRequest.a() before the request is validated, so it must be set
		/// through ez() before h() to take effect.
		/// </summary>
		private bool normalizeCRLF = false;

		/// <summary>
		/// Only A_1 reaches the base constructor; A_0 is kept, as eventSink, only when it is an
		/// ipe81ih.
		/// </summary>
		public RnifServer(Object A_0, Object A_1) : base(A_1) {
			
			httpRequest = new AspNetRequest();

			rnMessage = new ipe81h6(A_1);

			if (A_0 is ipe81ih) {
				eventSink = (ipe81ih) A_0;
			}
			
		}

		public ipe81g c() {
			return (rnMessage.d());
		}

		public string d() {
			return (rnMessage.e());
		}

		public int x() {
			return (rnMessage.w());
		}

		public int al() {
			return rnResponseType;
		}

		public int ae() {
			return rnifVersion;
		}

		public string ap() {
			return (rnMessage.ao());
		}

		public ipe81i a2() {
			return (rnMessage.a4());
		}

		public ipe81i k() {
			return (rnMessage.j());
		}

		public ipe81i aq() {
			return (rnMessage.aq());
		}

		public string s() {
			return (rnMessage.u());
		}

		public string au() {
			return (rnMessage.au());
		}

		public string j() {
			return (rnMessage.i());
		}

		public string a9() {
			return (rnMessage.be());
		}

		public string az() {
			return (rnMessage.a1());
		}

		public string ag() {
			return (rnMessage.af());
		}

		public string a8() {
			return (rnMessage.bc());
		}

		public string z() {
			return (rnMessage.y());
		}

		public string an() {
			return (rnMessage.am());
		}

		public string m() {
			return (rnMessage.m());
		}

		public Boolean b() {
			return (rnMessage.b());
		}

		public string ad() {
			return (rnMessage.ac());
		}

		public string ax() {
			return (rnMessage.l());
		}

		public Boolean aa() {
			return (rnMessage.a9());
		}

		public string ah() {
			return (rnMessage.ag());
		}

		public string a7() {
			return (rnMessage.bb());
		}

		public string u() {
			return (rnMessage.ak());
		}

		public Boolean w() {
			return (rnMessage.bh());
		}

		public string a3() {
			return (rnMessage.a5());
		}

		public string a4() {
			return (rnMessage.a8());
		}

		public string av() {
			return (rnMessage.aw());
		}

		public string bb() {
			return (rnMessage.a6());
		}

		public Boolean g() {
			return (rnMessage.f());
		}

		public string l() {
			return (rnMessage.ap());
		}

		public string af() {
			return (rnMessage.ae());
		}

		public string bc() {
			return (rnMessage.a3());
		}

		public string f() {
			return (rnMessage.h());
		}

		public string ab() {
			return (rnMessage.aa());
		}

		public string ai() {
			return (rnMessage.ah());
		}

		public int a6() {
			return (rnMessage.ba());
		}

		public string am() {
			return (rnMessage.al());
		}

		public string e() {
			return (rnMessage.g());
		}

		public string ak() {
			return (rnMessage.ai());
		}

		public string ay() {
			return (rnMessage.s());
		}

		public ipe81g a() {
			return (rnMessage.a());
		}

		public Boolean aw() {
			return (rnMessage.ax());
		}

		public string a1() {
			return (rnMessage.bf());
		}

		public string ao() {
			return (rnMessage.an());
		}

		public string ba() {
			return (rnMessage.x());
		}

		public void am(string A_0) {
			rnMessage.ar(A_0);
		}
	
		public void b(int A_0) {
			rnMessage.b(A_0);
		}
	
		public void ac(string A_0) {
			rnMessage.ah(A_0);
		}
	
		public void a(ipe81i A_0) {
			rnMessage.a(A_0);
		}
	
		public void b(ipe81i A_0) {
			rnMessage.b(A_0);
		}
	
		public void c(ipe81i A_0) {
			rnMessage.c(A_0);
		}
	
		public void a(string A_0) {
			rnMessage.c(A_0);
		}
	
		public void ak(string A_0) {
			rnMessage.ao(A_0);
		}
	
		public void v(string A_0) {
			rnMessage.aa(A_0);
		}
	
		public void y(string A_0) {
			rnMessage.ad(A_0);
		}
	
		public void l(string A_0) {
			rnMessage.o(A_0);
		}
	
		public void aa(string A_0) {
			rnMessage.af(A_0);
		}
	
		public void m(string A_0) {
			rnMessage.p(A_0);
		}
	
		public void p(string A_0) {
			rnMessage.m(A_0);
		}
	
		public void n(string A_0) {
			rnMessage.q(A_0);
		}
	
		public void w(string A_0) {
			rnMessage.ab(A_0);
		}
	
		public void d(Boolean A_0) {
			rnMessage.g(A_0);
		}
	
		public void ad(string A_0) {
			rnMessage.ai(A_0);
		}
	
		public void k(string A_0) {
			rnMessage.n(A_0);
		}
	
		public void e(Boolean A_0) {
			rnMessage.c(A_0);
		}
	
		public void al(string A_0) {
			rnMessage.aq(A_0);
		}
	
		public void x(string A_0) {
			rnMessage.ac(A_0);
		}
	
		public void z(string A_0) {
			rnMessage.t(A_0);
		}
	
		public void a(bool A_0) {
			rnMessage.e(A_0);
		}

		public void j(string A_0) {
			rnMessage.l(A_0);
		}
	
		public void ae(string A_0) {
			rnMessage.r(A_0);
		}
	
		public void c(string A_0) {
			rnMessage.i(A_0);
		}
	
		public void ah(string A_0) {
			rnMessage.al(A_0);
		}

		public void c(bool A_0) {
			rnMessage.h(A_0);
		}

		public void e(string A_0) {
			rnMessage.j(A_0);
		}
	
		public void af(string A_0) {
			rnMessage.aj(A_0);
		}
	
		public void o(string A_0) {
			rnMessage.z(A_0);
		}
	
		public void q(string A_0) {
			rnMessage.v(A_0);
		}
	
		public void ag(string A_0) {
			rnMessage.ak(A_0);
		}
	
		public void i(string A_0) {
			rnMessage.k(A_0);
		}
	
		public void a(int A_0) {
			rnMessage.a(A_0);
		}
	
		public void ai(string A_0) {
			rnMessage.am(A_0);
		}
	
		public void s(string A_0) {
			rnMessage.y(A_0);
		}
	
		public void ao(string A_0) {
			rnMessage.at(A_0);
		}
	
		public void ab(string A_0) {
			rnMessage.ag(A_0);
		}
	
		public void b(bool A_0) {
			rnMessage.f(A_0);
		}
	
		public void aj(string A_0) {
			rnMessage.an(A_0);
		}
	
		public void an(string A_0) {
			rnMessage.@as(A_0);
		}
	
		public void r(string A_0) {
			rnMessage.ap(A_0);
		}

		/* set */
		protected internal override string ez(ipe81dn A_0) {
			// As on the client, A_0.c() true means a read that returns the value, and false means
			// a write, after which the method returns ipe81cg.d. The digest names return the
			// copies captured by i(), not values recomputed from rnMessage. A write to them falls
			// through every branch to base.ez.
			if (A_0.a("AttachmentOutputPath")) {
				if (A_0.c()) {
					return (rnMessage.av());
				} else {
					rnMessage.s(A_0.a());
				}
			} else {
				if (A_0.a("MessageDigestMD5") && A_0.c()) {
					return ipe81bl.b(md5Digest);
				}
				if (A_0.a("MessageDigestSHA1") && A_0.c()) {
					return ipe81bl.b(sha1Digest);
				}
				if (A_0.a("SignatureAlgorithm")) {
					if (A_0.c()) {
						return (rnMessage.ay());
					} else {
						rnMessage.ae(A_0.a());
					}
				} else {
					if (A_0.a("NormalizeCRLF")) {
						if (A_0.c()) {
							return ("" + normalizeCRLF);
						} else {
							normalizeCRLF = A_0.e();
						}
					} else {
						if (A_0.a("ContentIdWithBrackets")) {
							if (A_0.c()) {
								return ("" + rnMessage.z());
							} else {
								rnMessage.d(A_0.e());
							}
						} else {
							if (A_0.a("IncludePrologueAndDTD")) {
								if (A_0.c()) {
									return ("" + rnMessage.bi());
								} else {
									rnMessage.a(A_0.e());
								}
							} else {
								if (A_0.a("HTTPStatusCode")) {
									if (A_0.c()) {
										return ("" + httpStatusCode);
									} else {
										// Stored as given by A_0.b() with no range check, and
										// passed unchanged to response.StatusCode in y().
										httpStatusCode = A_0.b();
									}
								} else if (A_0.a("PrependMessageWithCRLF")) {
									// Kept by the message, which writes the reply.
									return rnMessage.ez(A_0);
								} else {
									// property doesn't exist here, maybe in a base.
									return base.ez(A_0);
								}
							}
						}
					}
				}
			}

			return ipe81cg.d;
		}

		public void ac() {

			ipe81da headers;
			String version, responseType;

			// The request must already have been read, through h() or otherwise.
			if (!httpRequest.h()) {
				throw new ipe81dd(3001, "Must read HTTP request first.");
			}


			// a5() resets rnMessage and both digests first, so no state from an earlier request
			// carries over, even when a header check below throws.
			a5();
			
			// some additional logic to verify the request.
			rnMessage.x(httpRequest.f());

			headers = httpRequest.d();


			// check the required x-RN-Version header
			version = headers.a("x-RN-Version");
			
			// A null or empty header throws 3003 and an unrecognised value throws 3004.
			// rnifVersion is assigned before the response type is checked, so a failure there
			// still leaves the version updated.
			if ((version == null) || (version.Equals(""))) {
				throw new ipe81dd(3003, "Missing x-RN-Version header in HTTP request.");
			} else {
				if (version.Equals("RosettaNet/V01.01")) {
					rnifVersion = 0;
				} else {
					if (version.Equals("RosettaNet/V02.00")) {
						rnifVersion = 1;
					} else {
						throw new ipe81dd(3004, "Unknown x-RN-Version header value.");
					}
				}
			}


			// check the required x-RN-Response-Type header
			responseType = headers.a("x-RN-Response-Type");
			
			if ((responseType == null) || (responseType.Equals(""))) {
				throw new ipe81dd(3003, "Missing x-RN-Response-Type header in HTTP request.");
			} else {
				if (responseType.Equals("sync")) {
					rnResponseType = 0;
				} else {
					if (responseType.Equals("async")) {
						rnResponseType = 1;
					} else {
						throw new ipe81dd(3004, "Unknown x-RN-Response-Type header value.");
					}
				}
			}



			// rnMessage receives the header block's ToString() text and httpRequest.i(). It is
			// flagged with b(true) only after both headers have been accepted.
			rnMessage.w(httpRequest.d().ToString());

			rnMessage.a(httpRequest.i());


			if (rnifVersion == 0) {
				throw new ipe81dd(702, "Not yet implemented.");
			}
			

			rnMessage.b(true);
		}
	
		public void i() {
			if (!httpRequest.h()) {
				throw new ipe81dd(3001, "Must read HTTP request first.");
			}
			
			if (rnifVersion == 0) {
				throw new ipe81dd(702, "Not yet implemented.");
			} else {
				// a7() runs before the digests are copied, so md5Digest and sha1Digest hold
				// rnMessage's values as they are after that call.
				rnMessage.a7();
				md5Digest = rnMessage.az();
				sha1Digest = rnMessage.bg();
			}
		}


		public void h() {
			// normalizeCRLF is applied through httpRequest.a() before ac() validates the request.
			httpRequest.a(normalizeCRLF);
			ac();
		}




		public string t(string A_0) {
			// Looks up A_0 in the same header block that ac() checks.
			return httpRequest.d().a(A_0);
		}

		public void a5() { 
			rnMessage.a2();
			md5Digest = sha1Digest = ipe81cg.la;
		}

		public void y() {
			ipe81fu headerList;
			int index;
			byte[] body;
			// rnMessage.c() runs before the context check, so it has already been called when
			// ipe81dd 721 is thrown outside an HTTP request.
			rnMessage.c();
			HttpContext context = HttpContext.Current;
			if (context == null) {
				String message = "There is no HTTP environment in which to send a response.";
				throw new ipe81dd(721, message);
			} else {
				HttpResponse response = context.Response;
				// The status is set before any header or body is written, because ASP.NET rejects
				// status changes once output has been flushed.
				response.StatusCode = httpStatusCode;
				headerList = new ipe81fu();
				// headerList is filled from rnMessage.k() and then has c() called on it. Each
				// resulting name/value pair becomes one response header, in list order.
				headerList.c(rnMessage.k());
				headerList.c();
				
				for (index = 0; index < headerList.b(); index++) {
					response.AddHeader(headerList.a(index),  headerList.b(index));
				}
				
				body = rnMessage.ad();
				// Content-Length is the byte count of the body written next; a 2048-byte body, for
				// example, gives "2048".
				response.AddHeader("Content-Length", "" + body.Length);
				
				response.BinaryWrite(body);
				response.Flush();
				// CompleteRequest ends the ASP.NET pipeline after the flush, so later handlers do
				// not add to the reply.
				context.ApplicationInstance.CompleteRequest();
			}
		}
	}
}
