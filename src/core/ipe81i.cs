using System;
using System.IO;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Utilities;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;

namespace nsoftware.core {
  // A certificate, with its private key where the store holds one. It is described by a store
  // type, the store (a path or the store's bytes), the store password and a subject ("*" takes
  // the first certificate); the store is read when the certificate is first used.
  internal class ipe81i {
    // Store types, as in the public CertStoreTypes.
    internal const int User = 0, Machine = 1, PFXFile = 2, PFXBlob = 3, PEMKeyFile = 6, PEMKeyBlob = 7,
      PublicKeyFile = 8, PublicKeyBlob = 9, SSHPublicKey = 10, P7BFile = 11, P7BBlob = 12;
    // The store types under the names the AS1 sender gives them: a certificate file, and a PFX file
    // holding the private key.
    internal static class m {
      internal const int Path = PublicKeyFile, Certificate = PFXFile;
    }

    private int storeType = PublicKeyBlob;
    private byte[] store = ipe81cg.la;
    private string password = "";
    private string subject = "*";
    private bool loaded = false;
    private Org.BouncyCastle.X509.X509Certificate certificate = null;
    private AsymmetricKeyParameter privateKey = null;
    // The public key of a store that holds a key and no certificate.
    private AsymmetricKeyParameter publicKey = null;
    private IntPtr context = IntPtr.Zero;

    // A public certificate file (DER or PEM).
    public ipe81i(string path) : this(PublicKeyFile, path, "", "*") {
    }

    // An encoded certificate (DER, base64 or PEM).
    public ipe81i(byte[] encoded) {
      store = encoded == null ? ipe81cg.la : encoded;
    }

    public ipe81i(int storeType, string store, string password, string subject) :
      this(storeType, ipe81bl.e(store), password, subject) {
    }

    public ipe81i(int storeType, byte[] store, string password, string subject) {
      this.storeType = storeType;
      this.store = store == null ? ipe81cg.la : store;
      this.password = password == null ? "" : password;
      this.subject = subject == null || subject.Length == 0 ? "*" : subject;
    }

    public int au() {
      return storeType;
    }

    public byte[] ao() {
      return store;
    }

    public string aa() {
      return password;
    }

    public string ac() {
      return subject;
    }

    // The DER encoding of the certificate; for a bare key, its SSH public key blob. The blob "*"
    // stands for any certificate (as SSLAcceptServerCert takes it) and is returned as it is.
    public byte[] c() {
      if (storeType == PublicKeyBlob && store.Length == 1 && store[0] == (byte)'*') return store;
      Load();
      return certificate != null ? certificate.GetEncoded() : OpenSshPublicKeyUtilities.EncodePublicKey(PublicKey());
    }

    // Whether the private key is available.
    public bool i() {
      Load();
      return privateKey != null;
    }

    // The certificate context handed to SSPI credentials: a pointer to the context pointer, which
    // is null when there is no certificate. The context lives as long as this object.
    private IntPtr sspiContext = IntPtr.Zero;

    internal unsafe ipe81in** ag() {
      if (sspiContext == IntPtr.Zero) {
        byte[] encoded = store.Length == 0 ? ipe81cg.la : c();
        sspiContext = System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(ipe81in*) + sizeof(ipe81in) + encoded.Length);
        ipe81in** reference = (ipe81in**)sspiContext;
        ipe81in* certContext = (ipe81in*)(reference + 1);
        certContext->a = 1;
        certContext->b = (byte*)(certContext + 1);
        certContext->c = (uint)encoded.Length;
        certContext->d = null;
        certContext->e = null;
        System.Runtime.InteropServices.Marshal.Copy(encoded, 0, (IntPtr)certContext->b, encoded.Length);
        *reference = encoded.Length == 0 ? null : certContext;
      }
      return (ipe81in**)sspiContext;
    }

    ~ipe81i() {
      if (sspiContext != IntPtr.Zero) System.Runtime.InteropServices.Marshal.FreeHGlobal(sspiContext);
    }

    // The CryptoAPI context of the certificate in its store, which carries the private key;
    // zero when the store cannot be opened through CryptoAPI or does not hold the certificate.
    public unsafe IntPtr l() {
      if (context != IntPtr.Zero) return context;
      ipe81c6 opened = new ipe81c6(storeType, store, password, this);
      if (opened.j() == IntPtr.Zero) return IntPtr.Zero;
      try {
        byte[] wanted = c();
        ipe81in* item = null;
        while ((item = ipe81iq.CertEnumCertificatesInStore(opened.j(), item)) != null) {
          byte[] encoded = new byte[item->c];
          System.Runtime.InteropServices.Marshal.Copy((IntPtr)item->b, encoded, 0, encoded.Length);
          if (ipe81bl.b(encoded, wanted)) {
            context = (IntPtr)ipe81iq.CertDuplicateCertificateContext(item);
            ipe81iq.CertFreeCertificateContext(item);
            break;
          }
        }
      }
      finally {
        opened.h();
      }
      return context;
    }

    internal Org.BouncyCastle.X509.X509Certificate BcCertificate() {
      Load();
      return certificate;
    }

    internal AsymmetricKeyParameter BcPrivateKey() {
      Load();
      return privateKey;
    }

    // The subject and issuer as distinguished names, most specific part first.
    internal string SubjectName() {
      return BcCertificate() == null ? "" : FormatName(BcCertificate().SubjectDN);
    }

    internal string IssuerName() {
      return BcCertificate() == null ? "" : FormatName(BcCertificate().IssuerDN);
    }

    internal static string FormatName(X509Name name) {
      var oids = name.GetOidList();
      var values = name.GetValueList();
      string result = "";
      for (int index = oids.Count - 1; index >= 0; index--) {
        string symbol;
        X509Name.DefaultSymbols.TryGetValue(oids[index], out symbol);
        result += (result.Length > 0 ? ", " : "") + (symbol != null ? symbol : oids[index].ToString()) + "=" + values[index];
      }
      return result;
    }

    private void Load() {
      if (loaded) return;
      ArrayList certificates = new ArrayList();
      ArrayList keys = new ArrayList();
      try {
        switch (storeType) {
          case User:
          case Machine:
            ReadSystemStore(certificates, keys);
            break;
          case PFXFile:
          case PFXBlob:
            ReadPfx(StoreBytes(), certificates, keys);
            break;
          case PEMKeyFile:
          case PEMKeyBlob:
          case PublicKeyFile:
          case PublicKeyBlob:
          case P7BFile:
          case P7BBlob:
            ReadCertificates(StoreBytes(), certificates, keys);
            break;
          case SSHPublicKey:
            publicKey = ReadSshPublicKey(store);
            break;
          default:
            throw new ipe81dd(271, "Unsupported certificate store type " + storeType + ".");
        }
      }
      catch (ipe81dd) {
        throw;
      }
      catch (Exception ex) {
        throw new ipe81dd(ex, 271, "Error opening certificate store: " + ipe81dd.c(ex));
      }

      for (int index = 0; index < certificates.Count; index++) {
        Org.BouncyCastle.X509.X509Certificate candidate = (Org.BouncyCastle.X509.X509Certificate)certificates[index];
        if (Matches(candidate)) {
          certificate = candidate;
          privateKey = (AsymmetricKeyParameter)keys[index];
          break;
        }
      }
      if (certificate == null && certificates.Count == 0 && keys.Count == 0 && keyOnly != null) {
        // A key file with no certificate: the key stands alone, as for SSH.
        privateKey = keyOnly.IsPrivate ? keyOnly : null;
        publicKey = keyOnly.IsPrivate ? null : keyOnly;
      }
      if (certificate == null && privateKey == null && publicKey == null) {
        throw new ipe81dd(272, "Certificate not found: " + subject + ".");
      }
      loaded = true;
    }

    private bool IsFileStore() {
      return storeType == PFXFile || storeType == PEMKeyFile || storeType == PublicKeyFile || storeType == P7BFile;
    }

    private byte[] StoreBytes() {
      if (IsFileStore()) {
        return File.ReadAllBytes(ipe81bl.b(store));
      }
      return store;
    }

    private bool Matches(Org.BouncyCastle.X509.X509Certificate candidate) {
      if (subject == "*") return true;
      string wanted = subject.Replace(" ", "");
      string actual = FormatName(candidate.SubjectDN).Replace(" ", "");
      if (ipe81bl.c(wanted, actual)) return true;
      // A single part such as "CN=name", or a bare name, selects by that part alone.
      foreach (string part in actual.Split(',')) {
        if (ipe81bl.c(part, wanted) || (wanted.IndexOf('=') < 0 && ipe81bl.c(part.Substring(part.IndexOf('=') + 1), wanted))) {
          return true;
        }
      }
      return false;
    }

    private void ReadPfx(byte[] data, ArrayList certificates, ArrayList keys) {
      Pkcs12Store pfx = new Pkcs12StoreBuilder().Build();
      pfx.Load(new MemoryStream(data), password.ToCharArray());
      foreach (string alias in pfx.Aliases) {
        X509CertificateEntry entry = pfx.GetCertificate(alias);
        if (entry == null) continue;
        AsymmetricKeyEntry key = pfx.IsKeyEntry(alias) ? pfx.GetKey(alias) : null;
        // Certificates with their private key come first, so "*" selects the signer.
        int position = key != null ? KeyCount(keys) : certificates.Count;
        certificates.Insert(position, entry.Certificate);
        keys.Insert(position, key != null ? key.Key : null);
      }
    }

    private static int KeyCount(ArrayList keys) {
      int count = 0;
      while (count < keys.Count && keys[count] != null) count++;
      return count;
    }

    // DER, base64 or PEM certificates, PKCS#7 bundles, and PEM private keys.
    private void ReadCertificates(byte[] data, ArrayList certificates, ArrayList keys) {
      AsymmetricKeyParameter key = null;
      string text = ipe81bl.b(data);
      if (text.IndexOf("-----BEGIN OPENSSH PRIVATE KEY-----") >= 0) {
        keyOnly = OpenSshPrivateKeyUtilities.ParsePrivateKeyBlob(new Org.BouncyCastle.Utilities.IO.Pem.PemReader(new StringReader(text)).ReadPemObject().Content);
        return;
      }
      if (text.IndexOf("-----BEGIN") >= 0) {
        PemReader reader = new PemReader(new StringReader(text), new PasswordSource(password));
        object item;
        while ((item = reader.ReadObject()) != null) {
          if (item is Org.BouncyCastle.X509.X509Certificate) certificates.Add(item);
          else if (item is AsymmetricCipherKeyPair) key = ((AsymmetricCipherKeyPair)item).Private;
          else if (item is AsymmetricKeyParameter && ((AsymmetricKeyParameter)item).IsPrivate) key = (AsymmetricKeyParameter)item;
        }
      }
      else {
        if (!IsBinary(data)) {
          data = Convert.FromBase64String(text);
        }
        foreach (Org.BouncyCastle.X509.X509Certificate item in new X509CertificateParser().ReadCertificates(data)) {
          certificates.Add(item);
        }
      }
      foreach (object item in certificates) {
        keys.Add(key != null && KeyFits((Org.BouncyCastle.X509.X509Certificate)item, key) ? key : null);
      }
      if (certificates.Count == 0) {
        keyOnly = key;
      }
    }

    // The key read from a store that holds no certificate.
    private AsymmetricKeyParameter keyOnly = null;

    // An SSH public key: the blob, or a line "ssh-rsa AAAA... comment" as in authorized_keys.
    private static AsymmetricKeyParameter ReadSshPublicKey(byte[] data) {
      string text = ipe81bl.b(data).Trim();
      if (text.StartsWith("ssh-")) {
        data = Convert.FromBase64String(text.Split(' ')[1]);
      }
      return OpenSshPublicKeyUtilities.ParsePublicKey(data);
    }

    // The public key: the certificate's, the bare one, or the one of the private key.
    internal AsymmetricKeyParameter PublicKey() {
      Load();
      if (certificate != null) return certificate.GetPublicKey();
      if (publicKey != null) return publicKey;
      if (privateKey is RsaPrivateCrtKeyParameters) {
        RsaPrivateCrtKeyParameters rsa = (RsaPrivateCrtKeyParameters)privateKey;
        return new RsaKeyParameters(false, rsa.Modulus, rsa.PublicExponent);
      }
      if (privateKey is DsaPrivateKeyParameters) {
        DsaPrivateKeyParameters dsa = (DsaPrivateKeyParameters)privateKey;
        return new DsaPublicKeyParameters(dsa.Parameters.G.ModPow(dsa.X, dsa.Parameters.P), dsa.Parameters);
      }
      return null;
    }

    // Key algorithm: 1 RSA, 2 DSA.
    public int ai() {
      AsymmetricKeyParameter key = PublicKey();
      return key is DsaKeyParameters ? 2 : 1;
    }

    // The private key as an RsaPrivateKey/RsaCrtPrivateKey (RSA) or DsaPrivateKey (DSA); null without one.
    public object j() {
      AsymmetricKeyParameter key = BcPrivateKey();
      if (key is RsaPrivateCrtKeyParameters) {
        RsaPrivateCrtKeyParameters rsa = (RsaPrivateCrtKeyParameters)key;
        return new RsaCrtPrivateKey(new ipe81hs(rsa.Modulus), new ipe81hs(rsa.PublicExponent), new ipe81hs(rsa.Exponent), new ipe81hs(rsa.P),
          new ipe81hs(rsa.Q), new ipe81hs(rsa.DP), new ipe81hs(rsa.DQ), new ipe81hs(rsa.QInv));
      }
      if (key is RsaKeyParameters) {
        return new RsaPrivateKey(new ipe81hs(((RsaKeyParameters)key).Modulus), new ipe81hs(((RsaKeyParameters)key).Exponent));
      }
      if (key is DsaPrivateKeyParameters) {
        DsaPrivateKeyParameters dsa = (DsaPrivateKeyParameters)key;
        return new DsaPrivateKey(new ipe81hs(dsa.X), DsaDomain(dsa.Parameters));
      }
      return null;
    }

    // The public key as an RsaPublicKey (RSA) or ipe81h (DSA).
    public object ay() {
      AsymmetricKeyParameter key = PublicKey();
      if (key is RsaKeyParameters) {
        return new RsaPublicKey(new ipe81hs(((RsaKeyParameters)key).Modulus), new ipe81hs(((RsaKeyParameters)key).Exponent));
      }
      if (key is DsaPublicKeyParameters) {
        DsaPublicKeyParameters dsa = (DsaPublicKeyParameters)key;
        return new ipe81h(new ipe81hs(dsa.Y), DsaDomain(dsa.Parameters));
      }
      return null;
    }

    private static ipe81ah DsaDomain(DsaParameters parameters) {
      return new ipe81ah(new ipe81hs(parameters.P), new ipe81hs(parameters.Q), new ipe81hs(parameters.G));
    }

    private static bool KeyFits(Org.BouncyCastle.X509.X509Certificate item, AsymmetricKeyParameter key) {
      Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters publicKey = item.GetPublicKey() as Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters;
      Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters privateRsa = key as Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters;
      if (publicKey == null || privateRsa == null) return true;
      return publicKey.Modulus.Equals(privateRsa.Modulus);
    }

    private static bool IsBinary(byte[] data) {
      foreach (byte value in data) {
        if (value > 127 || (value < 32 && value != 9 && value != 10 && value != 13)) return true;
      }
      return false;
    }

    private void ReadSystemStore(ArrayList certificates, ArrayList keys) {
      X509Store system = new X509Store(store.Length == 0 ? "MY" : ipe81bl.b(store), storeType == Machine ? StoreLocation.LocalMachine : StoreLocation.CurrentUser);
      system.Open(OpenFlags.ReadOnly);
      try {
        foreach (X509Certificate2 item in system.Certificates) {
          certificates.Add(new X509CertificateParser().ReadCertificate(item.RawData));
          keys.Add(item.HasPrivateKey ? Org.BouncyCastle.Security.DotNetUtilities.GetKeyPair(item.PrivateKey).Private : null);
        }
      }
      finally {
        system.Close();
      }
    }

    private class PasswordSource : IPasswordFinder {
      private string password;

      public PasswordSource(string password) {
        this.password = password;
      }

      public char[] GetPassword() {
        return password.ToCharArray();
      }
    }
  }
}
