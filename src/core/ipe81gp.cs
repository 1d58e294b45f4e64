using System;
using System.Collections;

namespace nsoftware.core {
  // The SSH algorithms the transport speaks, in order of preference, and the filters that keep
  // only those from a list set by the user.
  internal class ipe81gp {
    public const string j = "diffie-hellman-group1-sha1";
    public const string k = "diffie-hellman-group14-sha1";
    public const string x = "ssh-rsa";
    public const string y = "ssh-dss";

    // Oakley group 2 (RFC 2409, 6.2), 1024 bits.
    public const string ajj =
      "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DD" +
      "EF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7ED" +
      "EE386BFB5A899FA5AE9F24117C4B1FE649286651ECE65381FFFFFFFFFFFFFFFF";

    // Oakley group 14 (RFC 3526, 3), 2048 bits.
    public const string f =
      "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DD" +
      "EF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7ED" +
      "EE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F" +
      "83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3B" +
      "E39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA0510" +
      "15728E5A8AACAA68FFFFFFFFFFFFFFFF";

    public static readonly string[] z = new string[] { k, j };
    public static readonly string[] ad = new string[] { x, y };
    public static readonly string[] aa = new string[] { "aes256-cbc", "aes192-cbc", "aes128-cbc", "3des-cbc" };
    public static readonly string[] ac = new string[] { "hmac-sha1", "hmac-md5", "hmac-sha1-96", "hmac-md5-96" };
    public static readonly string[] ab = new string[] { "none", "zlib" };

    // Host key algorithms.
    public static string[] a(string[] names) {
      return keep(names, ad);
    }

    // MAC algorithms.
    public static string[] b(string[] names) {
      return keep(names, ac);
    }

    // Key exchange algorithms.
    public static string[] c(string[] names) {
      return keep(names, z);
    }

    // Encryption algorithms.
    public static string[] d(string[] names) {
      return keep(names, aa);
    }

    // Compression algorithms.
    public static string[] e(string[] names) {
      return keep(names, ab);
    }

    // The names, in their order, that are among the supported ones.
    private static string[] keep(string[] names, string[] supported) {
      ArrayList kept = new ArrayList();
      foreach (string name in names) {
        foreach (string known in supported) {
          if (ipe81bl.c(name, known) && !kept.Contains(known)) {
            kept.Add(known);
          }
        }
      }
      return (string[])kept.ToArray(typeof(string));
    }
  }
}
