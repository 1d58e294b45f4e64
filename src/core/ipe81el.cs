using System;
using nsoftware.core.j2cs;
using System.Reflection;

namespace nsoftware.core {
    ///<summary>
    ///This internal class is used internally by other EDI classes.
    ///</summary>
    internal class ipe81el : ipe81cg {

		private string providerAssembly = "";
		private string providerTypeName = "IPWorksGISBPGPProvider";
		private Type providerType = null;
		private object provider = null;

        private byte[] messageData = new byte[0];
        private string messageHeader = "";
        private string micAlg = "pgp-sha1";
        private bool unquotedBoundary = false;
        private bool contentTypeInEncrypted = true;
        private bool contentTypeInSigned = false;
        private bool contentTypeInVerified = false;

        public ipe81el(Object itsOwner) : base(itsOwner) {
			providerAssembly = "";
        }

		///<summary>
		///This method returns the data.
		///</summary>
        public byte[] a() {
            return messageData;
        }

		///<summary>
		///This method is used to set the data.
		///</summary>
        public void a(byte[] data) {
            messageData = data;
        }

		///<summary>
		///This method returns the header of the current part.
		///</summary>
        public string c() {
            return messageHeader;
        }

        public void c(string header) {
            messageHeader = header;
        }

		///<summary>
		///If this property is <i>true</i>, the boundary parameter is written without quotes.
		///</summary>
		public void e(bool s01) {
			unquotedBoundary = s01;
		}

		///<summary>
		///This method, if this property is set to <i>true</i>, places the content-type information
		///in the PGP encrypted data.
		///</summary>
        public bool e() {
            return contentTypeInEncrypted;
        }

        public void c(bool ctypeInData) {
            contentTypeInEncrypted = ctypeInData;
        }

		///<summary>
		///This method, if this property is set to <i>true</i>, places the content-type information
		///in the PGP signed data.
		///</summary>
        public bool h() {
            return contentTypeInSigned;
        }

        public void f(bool ctypeInData) {
            contentTypeInSigned = ctypeInData;
        }

		///<summary>
		///This method, if this property is set to <i>true</i>, includes the content-type information
		///in the data whose signature is verified.
		///</summary>
        public bool f() {
            return contentTypeInVerified;
        }

        public void a(bool ctypeInData) {
            contentTypeInVerified = ctypeInData;
        }

		/// <summary>
		/// Loads the provider assembly from the given path and creates the provider instance. Every
		/// PGP operation below fails with error 665 until this succeeds.
		/// </summary>
		public void a(string providerAssemblyPath) {
			// An empty path means no provider.
			if (providerAssemblyPath == null || providerAssemblyPath.Length == 0) {
				providerAssembly = "";
				providerType = null;
				provider = null;
				return;
			}
			try {
				// Store the provider assembly.
				// Load the Assembly and Type info for this PGP provider.
				// Create an instance of the PGP provider.

				providerAssembly = providerAssemblyPath;
				Assembly asm = Assembly.LoadFrom(providerAssemblyPath);
				providerType = asm.GetType(providerTypeName);
				// The provider type must have a public parameterless constructor; a missing type
				// leaves providerType null, which surfaces here as an exception and is reported as
				// error 665.
				provider = providerType.InvokeMember("", BindingFlags.Instance | BindingFlags.Public | BindingFlags.CreateInstance, null, null, null);
			} catch (Exception ex) {
				// Reflection wraps errors thrown inside the provider in TargetInvocationException,
				// so the loop unwraps them to report the provider's own exception.
				while(ex is TargetInvocationException)
					ex = ex.InnerException;
				throw new ipe81dd(ex, 665, "Unable to load the PGP Provider");
			}
		}

		///<summary>
		///This method gets the name of the provider being used.
		///</summary>
		public string j() {
			return providerAssembly;
		}

		///<summary>
		///This function calls the "SetParam" method of the loaded PGP provider,
		///passing the name and the value of the parameter.
		///</summary>
        public void a(string pString, string pValue) {
			if (providerType == null) {
                throw new ipe81dd(665, "Could not invoke the method SetParam of the PGP provider: No PGP provider has been specified");
			}

            try {
                object[] args = new object[] { pString, pValue };
                providerType.InvokeMember("SetParam", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, provider, args);
			} catch (Exception ex) {
				while(ex is TargetInvocationException)
					ex = ex.InnerException;
				string message = "Could not invoke the method SetParam of the PGP provider:" + ipe81dd.c(ex);
				throw new ipe81dd(ex, 665, message);
			}
        }

		///<summary>
		///This method separates the header from the data.
		///</summary>
        protected internal void d() {
			ipe81eq iq = new ipe81eq();
			iq.a(messageData);
 
			int pos = iq.b(ipe81cg.m);
			// A missing separator leaves pos at 0, so the whole buffer is kept as data; otherwise
			// the data starts just past the four-byte separator.
			pos = pos == -1 ? 0 : pos + 4;
            // The header text stops before the separator's trailing line break, so it excludes the
            // blank line; with no separator the header falls back to the shared default value.
            messageHeader = pos >= 2 ? ipe81bl.a(iq.b(0, pos-2)) : ipe81cg.d;
            messageData = iq.d(pos);
        }

        public void i() {
            messageData = new byte[0];
            messageHeader = "";
        }

		///<summary>
		///This method encrypts the data through the PGP provider.
		///</summary>
        public void d(bool isEncrypted) {
			if (providerType == null) {
                throw new ipe81dd(665, "Failure to encrypt message: No PGP provider has been specified");
			}

            ipe81eq output = new ipe81eq();

            // The part header is encrypted together with the body only when both the setting and
            // isEncrypted are true, so the receiver can restore it after decryption.
            if (contentTypeInEncrypted && isEncrypted) {
                output.d(ipe81bl.d(messageHeader));
				output.d(ipe81cg.l);
            }
			output.d(messageData);
            byte[] toEncrypt = output.e();
            byte[] data = null;

			try {
                object[] args = new object[] { toEncrypt };
                data = (byte[])providerType.InvokeMember("Encrypt", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, provider, args);
				// An empty result is treated as a failure. Because this check is inside the try,
				// its exception is caught and rewrapped with the same prefix.
				if (data == null || data.Length == 0) {
					throw new ipe81dd(665, "Failure to encrypt message: data returned from the provider was empty.");
				}
			} catch (Exception ex) {
				while(ex is TargetInvocationException)
					ex = ex.InnerException;
				string message = "Failure to encrypt message: " + ipe81dd.c(ex);
				throw new ipe81dd(ex, 665, message);
			}

            // When true, the ciphertext is wrapped as multipart/encrypted: a version part followed
            // by an octet-stream part. Otherwise the provider output is passed through ipe81bl.h
            // and the header is cleared.
            if (isEncrypted) {
				ipe81fi toAdd = new ipe81fi(null, this);
                toAdd.b(false);
                toAdd.c(unquotedBoundary);

                toAdd.h().a(new ipe81c0(@"Content-Type: application/pgp-encrypted", 0, ipe81bl.e("Version: 1\r\n")));
                toAdd.h().a(new ipe81c0(@"Content-Type: application/octet-stream", 0, data));
                toAdd.s();
                messageData = toAdd.a();
                // The boundary is read back from the multipart builder after s() has run, so the
                // header matches the body that was just built.
                messageHeader = "Content-Type: multipart/encrypted; protocol=\"application/pgp-encrypted\"; boundary=" + (!unquotedBoundary ? "\"" : "") + toAdd.w() + (!unquotedBoundary ? "\"" : "");
            } else {
                messageData = ipe81bl.h(data);
                messageHeader = "";
            }
        }

        public void b(bool isEncrypted) {
			if (providerType == null) {
                throw new ipe81dd(665, "Unable to compute signature: No PGP provider has been specified");
			}

            ipe81eq output = new ipe81eq();

            // Signs either the header and body or the body alone. Whatever is chosen here must
            // match what the verifying side rebuilds in g().
            if (contentTypeInSigned && isEncrypted) {
                output.d(ipe81bl.d(messageHeader));
                output.d(ipe81cg.l);
            }
            output.d(messageData);
            byte[] toSign = output.e();
            byte[] data = null;

			try {
                object[] args = new object[] { toSign };
                data = (byte[])providerType.InvokeMember("Sign", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, provider, args);
				if (data == null || data.Length == 0) {
					throw new ipe81dd(665, "Failure to sign message: data returned from the provider was empty.");
				}
			} catch (Exception ex) {
				while(ex is TargetInvocationException)
					ex = ex.InnerException;
				string message = "Unable to compute signature: " + ipe81dd.c(ex);
				throw new ipe81dd(ex, 665, message);
			}

            if (isEncrypted) {
				ipe81fi toAdd = new ipe81fi(null, this);
                toAdd.b(false);
                toAdd.c(unquotedBoundary);
                
                // The first part carries the original header and body unchanged, and the signature
                // part follows as the second part.
                toAdd.h().a(new ipe81c0(messageHeader, 0, messageData));
                toAdd.h().a(new ipe81c0(@"Content-Type: application/pgp-signature", 0, data));
                toAdd.s();
                messageData = toAdd.a();
                messageHeader = "Content-Type: multipart/signed; protocol=\"application/pgp-signature\"; micalg=" + micAlg + "; boundary=" + (!unquotedBoundary ? "\"" : "") + toAdd.w() + (!unquotedBoundary ? "\"" : "") + ipe81cg.g;
            } else {
                messageData = ipe81bl.h(data);
                messageHeader = "";
            }
        }

        public void b() {
            byte[] toDecrypt = null;

			if (providerType == null) {
				throw new ipe81dd(665, "Unable to decrypt: No PGP provider has been specified");
			}

            // Data with neither a pgp-encrypted type nor a boundary is handed to the provider as
            // it stands; otherwise the second multipart part (index 1) is taken as the ciphertext.
            if (messageHeader.ToLower().IndexOf(@"application/pgp-encrypted") == -1 && messageHeader.ToLower().IndexOf(@"boundary") == -1) {
                toDecrypt = messageData;	
            } else {
				ipe81fi toProcess = new ipe81fi(null, this);
                toProcess.c(unquotedBoundary);
                toProcess.e(messageHeader);

                toProcess.a(messageData);
                toProcess.e();
                toDecrypt = toProcess.f(1).t();
            }
            
            byte[] data = null;

			try {
                object[] args = new object[] { toDecrypt };
                data = (byte[])providerType.InvokeMember("Decrypt", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, provider, args);
			} catch (Exception ex) {
				while(ex is TargetInvocationException)
					ex = ex.InnerException;
				throw new ipe81dd(ex, 665, "Unable to decrypt: " + ipe81dd.c(ex));
			}

            messageData = data;

            // The decrypted output may start with an embedded header, so d() splits it back into
            // header and body.
            d();
        }

		///<summary>
		///This function calls the "VerifySignature" method of the PGP provider
		///with the signature and the signed data.
		///</summary>
        public bool g() {
			if (providerType == null) {
                throw new ipe81dd(665, "Unable to verify signature: No PGP provider has been specified");
			}
			
			try {
                bool ok = false;
				ipe81fi toVerify = new ipe81fi(null, this);
                toVerify.c(unquotedBoundary);

                // Verification needs a multipart/signed message whose second part is a
                // pgp-signature. The errors raised here are caught below and rethrown as error
                // 665.
                bool signed = messageHeader.ToLower().IndexOf(@"application/pgp-signature") != -1;
                if (!signed) {
                    throw new ipe81dd(0, "Data is not PGP signed data.");
                }
                toVerify.e(messageHeader);

                toVerify.a(messageData);
                toVerify.e();

                // The first part becomes the current message, so after this call the header and
                // data hold the signed content even if verification returns false.
                messageData = toVerify.f(0).t();
                messageHeader = toVerify.f(0).g();

				byte[] sig = toVerify.f(1).t();
				string type = toVerify.f(1).j();
				if (type.ToLower().IndexOf(@"application/pgp-signature") == -1) {
					throw new ipe81dd(0, "Unable to find PGP signature.");				
				}

                ipe81eq output = new ipe81eq();

                // The signed bytes are rebuilt the same way b() built them, optionally with the
                // header first; a mismatch in this setting makes verification fail.
                if (contentTypeInVerified) {
                    output.d(ipe81bl.d(messageHeader));
                    output.d(ipe81cg.l);
                }

                output.d(messageData);
                byte[] signed_data = output.e();

                object[] args = new object[] { sig, signed_data };
                ok = (bool)providerType.InvokeMember("VerifySignature", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, provider, args);
				return ok;
			} catch (Exception ex) {
				while(ex is TargetInvocationException)
					ex = ex.InnerException;
				string message = "Unable to verify signature: " + ipe81dd.c(ex);
				throw new ipe81dd(ex, 665, message);
			}
        }
    }
}
