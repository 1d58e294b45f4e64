namespace nsoftware.SynoVel {
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using nsoftware.core;

	/// <summary>
	/// A digital certificate, read from a certificate store: a PFX file or blob, a PEM file with
	/// its private key, a public certificate file or blob, a PKCS#7 bundle, or the user's or
	/// machine's system store.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Certificate {
		private ipe81i cert;

		internal Certificate(ipe81i cert) {
			this.cert = cert;
		}

		internal ipe81i Unwrap() {
			return cert;
		}

		/// <summary>Creates a certificate from its encoding (DER, base64 or PEM).</summary>
		public Certificate(byte[] encoded) {
			cert = new ipe81i(encoded);
		}

		/// <summary>Creates a certificate from a public certificate file.</summary>
		public Certificate(string certificateFile) {
			cert = new ipe81i(certificateFile);
		}

		/// <summary>
		/// Selects the certificate whose subject matches from a store; the subject "*" selects the
		/// first certificate.
		/// </summary>
		public Certificate(CertStoreTypes storeType, string store, string storePassword, string subject) {
			cert = new ipe81i((int)storeType, store, storePassword, subject);
		}

		/// <summary>Selects a certificate from a store held in memory.</summary>
		public Certificate(CertStoreTypes storeType, byte[] storeBlob, string storePassword, string subject) {
			cert = new ipe81i((int)storeType, storeBlob, storePassword, subject);
		}

		/// <summary>The subject distinguished name.</summary>
		public string Subject {
			get { try { return cert.SubjectName(); } catch (ipe81dd e) { throw new SynoVelException(e); } }
		}

		/// <summary>The issuer distinguished name.</summary>
		public string Issuer {
			get { try { return cert.IssuerName(); } catch (ipe81dd e) { throw new SynoVelException(e); } }
		}

		/// <summary>The DER encoding of the certificate.</summary>
		public byte[] EncodedB {
			get { try { return cert.c(); } catch (ipe81dd e) { throw new SynoVelException(e); } }
		}

		/// <summary>Whether the store holds the certificate's private key.</summary>
		public bool PrivateKeyAvailable {
			get { try { return cert.i(); } catch (ipe81dd e) { throw new SynoVelException(e); } }
		}

		/// <summary>The type of the store the certificate was selected from.</summary>
		public CertStoreTypes StoreType {
			get { return (CertStoreTypes)cert.au(); }
		}

		/// <summary>The store: a file name, or the store's content.</summary>
		public string Store {
			get { return core.j2cs.ipe81i.a(cert.ao()); }
		}

		/// <summary>The password of the store.</summary>
		public string StorePassword {
			get { return cert.aa(); }
		}
	}

	/// <summary>Designer editor that selects a certificate file.</summary>
	public class CertificateUITypeEditor : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			using (OpenFileDialog dialog = new OpenFileDialog()) {
				dialog.Filter = "Certificates (*.cer;*.crt;*.pem;*.pfx;*.p12)|*.cer;*.crt;*.pem;*.pfx;*.p12|All files (*.*)|*.*";
				if (dialog.ShowDialog() != DialogResult.OK) return value;
				string name = dialog.FileName.ToLower();
				if (name.EndsWith(".pfx") || name.EndsWith(".p12")) {
					return new Certificate(CertStoreTypes.cstPFXFile, dialog.FileName, "", "*");
				}
				return new Certificate(dialog.FileName);
			}
		}
	}
}
