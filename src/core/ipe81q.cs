/*
 * Keeps one profile's settings at a time in a string map, loaded from and saved to small XML files
 * under a data directory: "me.cfg" for the self profile and "partner.cfg" inside a per-partner
 * folder. The folder name comes from EncodeDirName, and DecodeDirName reverses it when the
 * directory is scanned. SelectProfile clears the map and fills it via LoadAggregate. The getters
 * and setters read and write that map, and BuildAggregate serialises it back for SaveSelfProfile,
 * SavePartnerProfile and the export method w(string). Methods that walk every partner folder
 * reselect each profile in turn and then reselect the previously current one, so the map and
 * currentPartner change as a side effect. The data directory must be set through s() before most
 * operations, which otherwise throw code 602.
 */
using System;
using System.IO;
using System.Collections;
using nsoftware.core.j2cs;

namespace nsoftware.core {
  // Provides access to and functionality for AS2 profiles.
  //
  internal class ipe81q : ipe81cg, ipe81j8 {
    /// <summary>
    /// File names under the data directory: the self profile sits at its top level, and each
    /// partner profile sits inside that partner's encoded folder.
    /// </summary>
    private static string SelfProfileFile = "me.cfg";
    private static string PartnerProfileFile = "partner.cfg";
    /// <summary>
    /// These key strings double as XML element names, both when LoadAggregate reads a file and when
    /// BuildAggregate writes one, so renaming one breaks existing files.
    /// </summary>
    private static string EmailKey = "Email";
    private static string AsyncMdnUrlKey = "AsyncMDNUrl";
    private static string UrlKey = "Url";
    private static string OrganizationKey = "Organization";
    private static string EncryptionCertStoreTypeKey = "EncryptionCertStoreType";
    private static string EncryptionCertKey = "EncryptionCert";
    private static string EncryptionCertSubjectKey = "EncryptionCertSubject";
    private static string EncryptionCertPasswordKey = "EncryptionCertPassword";
    private static string SigningCertStoreTypeKey = "SigningCertStoreType";
    private static string SigningCertKey = "SigningCert";
    private static string SigningCertSubjectKey = "SigningCertSubject";
    private static string SigningCertPasswordKey = "SigningCertPassword";
    private static string SslCertStoreTypeKey = "SSLCertStoreType";
    private static string SslCertKey = "SSLCert";
    private static string SslCertSubjectKey = "SSLCertSubject";
    private static string SslCertPasswordKey = "SSLCertPassword";
    private static string OptionSignKey = "OptionSign";
    private static string OptionEncryptKey = "OptionEncrypt";
    private static string OptionCompressKey = "OptionCompress";
    private static string RequireSignKey = "RequireSign";
    private static string RequireEncryptKey = "RequireEncrypt";
    private static string RequestMdnKey = "RequestMDN";
    private static string RequestMdnSignedKey = "RequestMDNSigned";
    private static string RequestMdnSynchronousKey = "RequestMDNSynchronous";
    private static string MdnHashAlgKey = "MDNHashAlg";

    /// <summary>
    /// An empty string means no data directory is set; it changes only through s(), which first
    /// checks the path with n() and leaves the old value on failure.
    /// </summary>
    private string dataDir = "";
    /// <summary>
    /// Holds "self" for the own profile, a partner name, or "" for none; the folder getters return
    /// null for both "self" and "".
    /// </summary>
    private string currentPartner = "";
    private bool createDirectories = true;

    // attributes
    private Hashtable attributes = new Hashtable();

    private ipe81bv xmlParser = null;
    private ipe81f2 owner = null;

    // constructors

    public ipe81q(Object ownerObject, Object context) : base(context) {
      // The owner is kept only when it is an ipe81f2, otherwise it stays null and every owner
      // callback in this class is skipped. ai() then resets the parser and all state to defaults.
      if (ownerObject is ipe81f2) {
        owner = (ipe81f2)ownerObject;
      }
      xmlParser = new ipe81bv(this, context);
      ai();
    }

    // methods

    private string EncodeDirName(string name) {
      // Runs the name through ipe81fn with settings e(3) and c(2), then post-processes the text.
      // Each '*' becomes "%2a", a "%20" turns back into a space, and a final '.' becomes "%2E".
      // For example, an encoded "a%20b*" becomes "a b%2a". The "%20" test needs index < Length -
      // 3, so a "%20" at the very end of the string is kept as is.
      ipe81fn encoder = new ipe81fn(null, this);
      encoder.b(ipe81bl.e(name));
      encoder.e(3);
      encoder.c(2);
      string encoded = ipe81bl.b(encoder.w());

      j2cs.ipe81j result = new j2cs.ipe81j();
      for (int index = 0; index < encoded.Length; index++) {
        char ch = encoded[index];
        if (ch == '*') {
          result.a("%2a");
        }
        else if (index < encoded.Length - 3 && ch == '%' && encoded[index + 1] == '2' && encoded[index + 2] == '0') {
          result.a(' ');
          index += 2;
        }
        else if (index == encoded.Length - 1 && ch == '.') {
          result.a("%2E");
        }
        else {
          result.a(ch);
        }
      }
      return result.a();
    }

    /// <summary>
    /// Returns null without a store. When no store type is stored, one is derived from the store
    /// path. If ipe81p(store) has neither j() nor h(), the path is retried relative to dataDir,
    /// joined with ipe81p.a(). The type is then 2 or 3 when a password is present and 8 or 9 when
    /// it is not, picking the first of each pair when j() holds. The original store string, not the
    /// resolved path, goes into ipe81i. A stored type is parsed with int.Parse, which throws on
    /// non-numeric text.
    /// </summary>
    private ipe81i CreateCert(string storeType, string store, string password, string subject) {
      if (store == null) {
        return null;
      }
      int storeTypeValue = 0;
      if (storeType == null) {
        ipe81p storeFile = new ipe81p(store);
        if (!storeFile.j() && !storeFile.h()) {
          storeFile = new ipe81p(dataDir + ipe81p.a() + store);
        }

        if (password != null) {
          if (storeFile.j()) storeTypeValue = 2;
          else storeTypeValue = 3;
        }
        else {
          if (storeFile.j()) storeTypeValue = 8;
          else storeTypeValue = 9;
        }
      }
      else {
        storeTypeValue = int.Parse(storeType);
      }

      // A missing subject is replaced by "*".
      if (subject == null) subject = "*";
      return new ipe81i(storeTypeValue, store, password, subject);
    }

    /// <summary>
    /// Mirrors EncodeDirName. Spaces become "%20" and "%2a" becomes '*' again, with the same
    /// end-of-string limit, before ipe81fn runs with c(1) instead of c(2). For example, "a b%2a" is
    /// first turned into "a%20b*".
    /// </summary>
    private string DecodeDirName(string dirName) {
      j2cs.ipe81j buffer = new j2cs.ipe81j();

      for (int index = 0; index < dirName.Length; index++) {
        char ch = dirName[index];
        if (ch == ' ') {
          buffer.a("%20");
        }
        else if (index < dirName.Length - 3 && ch == '%' && dirName[index + 1] == '2' && dirName[index + 2] == 'a') {
          buffer.a('*');
          index += 2;
        }
        else {
          buffer.a(ch);
        }
      }

      ipe81fn decoder = new ipe81fn(null, this);
      decoder.a(ipe81bl.e(buffer.a()));
      decoder.e(3);
      decoder.c(1);
      string decoded = ipe81bl.b(decoder.ai());
      return decoded;
    }

    /// <summary>
    /// A null value gives null back, which string concatenation in BuildAggregate renders as empty
    /// text.
    /// </summary>
    private string XmlEscape(string value) {
      if (value == null) {
        return null;
      }

      j2cs.ipe81j result = new j2cs.ipe81j(value.Length);
      for (int index = 0; index < value.Length; index++) {
        char ch = value[index];
        // Every non-ASCII character becomes a numeric character reference, e.g. 'é' (233) becomes
        // "&#233;". This keeps the content pure ASCII whatever encoding is later used for the
        // bytes.
        if (ch > 127) {
          result.a("&#" + (int)ch + ";");
        }
        else if (ch < 0x20 && ch != 0x9 && ch != 0xA && ch != 0xD) {
          result.a(ch);
        }
        else {
          // The five markup characters become entities, so "a<b&c" is written as "a&lt;b&amp;c";
          // all other printable ASCII is copied unchanged.
          switch (ch) {
            case '<':
              result.a("&lt;");
              break;
            case '>':
              result.a("&gt;");
              break;
            case '\'':
              result.a("&apos;");
              break;
            case '"':
              result.a("&quot;");
              break;
            case '&':
              result.a("&amp;");
              break;
            default:
              result.a(ch);
              break;
          }
        }
      }

      return result.a();
    }

    /// <summary>
    /// Deletes depth first. When n() holds, each child is removed before the path itself. An
    /// exception from a child counts as failure, and the first failure returns false at once,
    /// leaving the remaining children and the path in place.
    /// </summary>
    private bool DeleteRecursive(ipe81p path) {
      if (path.n()) {
        string[] children = path.g();
        for (int index = 0; index < children.Length; index++) {
          bool deleted = false;
          try {
            deleted = DeleteRecursive(new ipe81p(path.e(), children[index]));
          }
          catch (Exception) {
          }

          if (!deleted) return false;
        }
      }
      return path.l();
    }

    /// <summary>
    /// Only a value for which ipe81bl.c(value, "true") holds gives true; null, empty or any other
    /// text gives false.
    /// </summary>
    private bool ParseBool(string value) {
      if (value != null && ipe81bl.c(value, "true")) {
        return true;
      }
      return false;
    }

    private string BoolToString(bool value) {
      if (value) return "true";
      return "false";
    }

    /// <summary>
    /// The parser is reset before each parse, so no state carries over from the previous document.
    /// fromFile chooses between parsing a file path (ap) and parsing the text itself (ao). The map
    /// is not cleared here, so callers that need a clean profile clear it first. A DataDir element
    /// is not stored as an attribute; it goes through s(), which throws 601 when that directory
    /// fails the check.
    /// </summary>
    private void LoadAggregate(string data, string rootName, bool fromFile) {
      ipe81g children;
      int count = 0;
      string rootElement;
      string message;
      int index;
      ipe81hn child;
      string name;
      string value;

      xmlParser.ax();
      xmlParser.g(true);

      if (fromFile) {
        xmlParser.ap(data);
      }
      else {
        xmlParser.ao(data);
      }

      // With no expected root, the first element decides the profile type. MyInfo selects "self",
      // while PartnerInfo takes the partner name from its Organization element. Any other root
      // throws 607.
      if (rootName == null) {
        xmlParser.al("/[1]");
        rootElement = xmlParser.ap();
        if (rootElement.Equals("MyInfo")) {
          rootName = "MyInfo";
          currentPartner = "self";
        }
        else if (rootElement.Equals("PartnerInfo")) {
          rootName = "PartnerInfo";
          xmlParser.al("/PartnerInfo/Organization");
          currentPartner = xmlParser.au();
        }
        else {
          message = "Invalid aggregate, the root element should either be MyInfo or PartnerInfo.";
          throw new ipe81dd(607, message);
        }
      }

      xmlParser.al("/" + rootName);
      children = xmlParser.ao();
      count = children.a();
      // Every direct child of the root becomes one attribute, named by its element name with the
      // element's text as its value.
      for (index = 0; index < count; index++) {
        child = (ipe81hn)children.b(index);
        name = child.e();
        value = child.c();
        if (name.Equals("DataDir")) s(value);
        else {
          ipe81id.a(attributes, name, value);
        }
      }
    }

    /// <summary>
    /// When me.cfg is absent this returns quietly, leaving the already cleared map empty. Any
    /// exception, including a parse error, is rethrown as code 604 with the cause's text.
    /// </summary>
    private void LoadSelfProfile() {
      try {
        ipe81p profileFile = new ipe81p(dataDir + ipe81p.b() + SelfProfileFile);
        if (profileFile.j()) {
          LoadAggregate(profileFile.e(), "MyInfo", true);
        }
      }
      catch (Exception ex) {
        string message = "Cannot load self profile: " + ipe81dd.c(ex);
        throw new ipe81dd(604, message);
      }
    }

    /// <summary>
    /// Writes one element per non-empty attribute, with the key as the element name and the value
    /// escaped. For example, a map with Url "x" and Email "" gives
    /// "&lt;MyInfo&gt;\n&lt;Url&gt;x&lt;/Url&gt;\n&lt;/MyInfo&gt;\n". Keys are written unescaped,
    /// so a key set through a(name, value) must already be a valid element name.
    /// </summary>
    private j2cs.ipe81j BuildAggregate(string rootName, bool includeDataDir) {
      j2cs.ipe81j result = new j2cs.ipe81j();

      result.a("<" + XmlEscape(rootName) + ">\n");
      IEnumerator keys = ipe81id.a(attributes);
      while (keys.MoveNext()) {
        string key = (string)keys.Current;
        string value = (string)ipe81id.a(attributes, key);
        if (!value.Equals("")) {
          result.a("<" + key + ">" + XmlEscape(value) + "</" + key + ">\n");
        }
      }

      // DataDir is written only for exports. It holds the path from e() when the directory passes
      // n(), and an empty element when it does not or the check throws.
      if (includeDataDir) {
        string dataDirPath = "";
        try {
          ipe81p dataDirFile = new ipe81p(dataDir);
          if (dataDirFile.n()) {
            dataDirPath = dataDirFile.e();
          }
        }
        catch (Exception) {
        }
        result.a("<DataDir>" + dataDirPath + "</DataDir>\n");
      }

      result.a("</" + XmlEscape(rootName) + ">\n");
      return result;
    }

    /// <summary>
    /// Overwrites me.cfg with the map, leaving DataDir out. A failed open or write becomes code
    /// 603, and an IOException while closing in the finally block is ignored so it cannot hide the
    /// earlier outcome.
    /// </summary>
    private void SaveSelfProfile() {
      j2cs.ipe81j aggregate = BuildAggregate("MyInfo", false);
      byte[] content = ipe81bl.e(aggregate.a());
      string fileName = dataDir + ipe81p.b() + SelfProfileFile;
      ipe81k output = null;

      try {
        output = new ipe81k(fileName, false);
        output.d1(content, 0, content.Length);
      }
      catch (Exception ex) {
        string message = "Cannot save self profile: " + ipe81dd.c(ex);
        throw new ipe81dd(603, message);
      }
      finally {
        try {
          if (output != null) {
            output.d3();
          }
        }
        catch (IOException) {
        }
      }
    }

    /// <summary>
    /// currentPartner is set before loading, so it already names the new partner if the load then
    /// throws. The map is replaced first so that keys from the previous profile do not leak into
    /// this one.
    /// </summary>
    private void SelectProfile(string partner, bool notify) {
      if (dataDir == null || dataDir.Length == 0) {
        throw new ipe81dd(602, "This operation requires data directory to be set.");
      }

      if (partner == null || partner.Equals("")) {
        throw new ipe81dd(606, "Partner name not specified.");
      }

      attributes = new Hashtable();

      currentPartner = partner;
      if (ipe81bl.c(partner, "self")) {
        LoadSelfProfile();
      }
      else {
        LoadPartnerProfile(partner, notify);
      }
    }

    /// <summary>
    /// Replaces the self profile with an empty MyInfo element; it does not remove me.cfg.
    /// </summary>
    private void ResetSelfProfile() {
      attributes = new Hashtable();
      SaveSelfProfile();
    }

    /// <summary>
    /// The folder path is passed in a one-element array so that the owner callback can replace
    /// element 0. Whatever path is in element 0 afterwards is the one read. A missing partner.cfg
    /// throws 606 inside the try block, and the catch wraps that again as 606, nesting both
    /// messages.
    /// </summary>
    private void LoadPartnerProfile(string partner, bool notify) {
      try {
        string[] partnerDir = new string[1];
        partnerDir[0] = dataDir + ipe81p.b() + EncodeDirName(partner);
        if (notify && owner != null) {
          owner.a(partner, partnerDir);
        }

        ipe81p profileFile = new ipe81p(partnerDir[0] + ipe81p.b() + PartnerProfileFile);
        if (profileFile.j()) {
          LoadAggregate(profileFile.e(), "PartnerInfo", true);
        }
        else {
          string message = "No such partner. [" + partner + "] Directory expected [" + EncodeDirName(partner) + "]";
          throw new ipe81dd(606, message);
        }
      }
      catch (Exception ex) {
        string message = "Cannot load partner profile. " + ipe81dd.c(ex);
        throw new ipe81dd(606, message);
      }
    }

    /// <summary>
    /// Organization is always overwritten with the partner name. Defaults are filled in only for
    /// keys that are absent. For example, a new partner gets RequestMDNSigned and
    /// RequestMDNSynchronous set to "true" and the other five flags set to "false", while values
    /// already loaded are kept.
    /// </summary>
    private void SavePartnerProfile(string partner) {
      string dirName = EncodeDirName(partner);
      ipe81p directory = new ipe81p(dataDir + ipe81p.b() + dirName);
      ipe81id.a(attributes, OrganizationKey, partner);
      if (ipe81id.a(attributes, RequestMdnSignedKey) == null) {  // new partner: set defaults
        ipe81id.a(attributes, RequestMdnSignedKey, "true");
      }
      if (ipe81id.a(attributes, RequestMdnSynchronousKey) == null) {
        ipe81id.a(attributes, RequestMdnSynchronousKey, "true");
      }
      if (ipe81id.a(attributes, RequestMdnKey) == null) {
        ipe81id.a(attributes, RequestMdnKey, "false");
      }
      if (ipe81id.a(attributes, RequireSignKey) == null) {
        ipe81id.a(attributes, RequireSignKey, "false");
      }
      if (ipe81id.a(attributes, RequireEncryptKey) == null) {
        ipe81id.a(attributes, RequireEncryptKey, "false");
      }
      if (ipe81id.a(attributes, OptionSignKey) == null) {
        ipe81id.a(attributes, OptionSignKey, "false");
      }
      if (ipe81id.a(attributes, OptionEncryptKey) == null) {
        ipe81id.a(attributes, OptionEncryptKey, "false");
      }
      if (ipe81id.a(attributes, OptionCompressKey) == null) {
        ipe81id.a(attributes, OptionCompressKey, "false");
      }
      
      // The six subfolders are created only when the partner folder itself is new and
      // createDirectories is on; an existing partner folder gets no subfolders here. A failure to
      // create the partner folder throws 605 before anything is written.
      if (!directory.j()) {  // partner directory does not exist!
        if (!directory.d()) {  // ... try to create
          string message = "Cannot save partner profile: cannot create the partner directory.";
          throw new ipe81dd(605, message);
        }

        if (createDirectories) {  // create directory structure if enabled
          bool created = true;

          directory = new ipe81p(dataDir + ipe81p.b() + dirName + ipe81p.b() + "Incoming");
          if (!directory.j()) {
            created = directory.d();
          }

          directory = new ipe81p(dataDir + ipe81p.b() + dirName + ipe81p.b() + "Logs");
          if (!directory.j()) {
            created = directory.d();
          }

          directory = new ipe81p(dataDir + ipe81p.b() + dirName + ipe81p.b() + "Outgoing");
          if (!directory.j()) {
            created = directory.d();
          }

          directory = new ipe81p(dataDir + ipe81p.b() + dirName + ipe81p.b() + "Pending");
          if (!directory.j()) {
            created = directory.d();
          }

          directory = new ipe81p(dataDir + ipe81p.b() + dirName + ipe81p.b() + "PendingInfo");
          if (!directory.j()) {
            created = directory.d();
          }

          directory = new ipe81p(dataDir + ipe81p.b() + dirName + ipe81p.b() + "Sent");
          if (!directory.j()) {
            created = directory.d();
          }

          if (!created) {
            string message = "Could not create partner directory structure.";
            throw new ipe81dd(605, message);
          }
        }
      }

      // As with the self profile, DataDir is left out of the saved file. Write failures become
      // 605, and close errors are ignored.
      j2cs.ipe81j aggregate = BuildAggregate("PartnerInfo", false);
      byte[] content = ipe81bl.e(aggregate.a());
      string fileName = dataDir + ipe81p.b() + dirName + ipe81p.b() + PartnerProfileFile;
      ipe81k output = null;

      try {
        output = new ipe81k(fileName, false);
        output.d1(content, 0, content.Length);
      }
      catch (Exception ex) {
        string message = "Cannot save partner profile: " + ipe81dd.c(ex);
        throw new ipe81dd(605, message);
      }
      finally {
        try {
          if (output != null) {
            output.d3();
          }
        }
        catch (IOException) {
        }
      }
    }

    /// <summary>
    /// The map is cleared even when nothing is deleted. The folder is removed only when its
    /// partner.cfg is present, and the result of DeleteRecursive is ignored. Only an exception is
    /// reported, as 606.
    /// </summary>
    private void DeletePartnerProfile(string partner) {
      attributes = new Hashtable();
      try {
        ipe81p profileFile = new ipe81p(dataDir + ipe81p.b() + EncodeDirName(partner) + ipe81p.b() + PartnerProfileFile);
        if (profileFile.j()) {
          DeleteRecursive(new ipe81p(dataDir + ipe81p.b() + EncodeDirName(partner)));
        }
      }
      catch (Exception) {
        throw new ipe81dd(606, "Cannot load partner profile: no such partner.");
      }
    }

    // properties

    public string e() {
      return currentPartner;
    }

    // number of partner directories whose name matches the stored organization
    public int h() {
      // Each subdirectory is loaded through SelectProfile, so the map and currentPartner change
      // with every entry. Directories that fail to load are skipped. The previous profile is
      // reselected only if it was non-empty; otherwise the last loaded partner stays current. Any
      // error makes it return the count reached so far.
      int count = 0;
      if (dataDir == null || dataDir.Length == 0) {
        return count;
      }

      string previousPartner = currentPartner;
      try {
        ipe81p directory = new ipe81p(dataDir);
        if (directory.n()) {
          string[] entries = directory.g();
          for (int index = 0; index < entries.Length; index++) {
            try {
              ipe81p entry = new ipe81p(directory.e(), entries[index]);
              if (entry.n()) {
                SelectProfile(DecodeDirName(entries[index]), false);
                if (DecodeDirName(entries[index]).Equals(j())) {
                  count++;
                }
              }
            }
            catch (Exception) {
            }
          }
        }
        if (previousPartner != null && !previousPartner.Equals("")) {
          SelectProfile(previousPartner, false);
        }
      }
      catch (Exception) {
      }

      return count;
    }

    public void s(string value) {
      // dataDir changes only after the path passes n(). Null, empty, failing or throwing paths all
      // give 601 and keep the old value.
      if (value == null || value.Equals("")) {
        throw new ipe81dd(601, "Cannot access data directory.");
      }

      try {
        ipe81p directory = new ipe81p(value);
        if (!directory.n()) {
          throw new ipe81dd(601, "Cannot access data directory.");
        }

        dataDir = value;
      }
      catch (Exception) {
        throw new ipe81dd(601, "Cannot access data directory.");
      }
    }

    public string i() {
      return dataDir;
    }

    public bool ah() {
      return createDirectories;
    }

    public void j(bool value) {
      createDirectories = value;
    }

    public string af() {
      // This folder getter and the five after it return e() of the named subfolder of the current
      // partner, or null for "self", no partner, a missing folder or any exception. af looks for
      // "Deleted", a folder that SavePartnerProfile does not create.
      try {
        if (!currentPartner.Equals("") && !currentPartner.Equals("self")) {
          ipe81p directory = new ipe81p(dataDir + ipe81p.b() + EncodeDirName(currentPartner) + ipe81p.b() + "Deleted");
          if (directory.j()) {
            return directory.e();
          }
        }
      }
      catch (Exception) {
      }
      return null;
    }

    public string l() {
      try {
        if (!currentPartner.Equals("") && !currentPartner.Equals("self")) {
          ipe81p directory = new ipe81p(dataDir + ipe81p.b() + EncodeDirName(currentPartner) + ipe81p.b() + "Incoming");
          if (directory.j()) {
            return directory.e();
          }
        }
      }
      catch (Exception) {
      }
      return null;
    }

    public string z() {
      try {
        if (!currentPartner.Equals("") && !currentPartner.Equals("self")) {
          ipe81p directory = new ipe81p(dataDir + ipe81p.b() + EncodeDirName(currentPartner) + ipe81p.b() + "Logs");
          if (directory.j()) {
            return directory.e();
          }
        }
      }
      catch (Exception) {
      }
      return null;
    }
  
    public string ak() {
      try {
        if (!currentPartner.Equals("") && !currentPartner.Equals("self")) {
          ipe81p directory = new ipe81p(dataDir + ipe81p.b() + EncodeDirName(currentPartner) + ipe81p.b() + "Outgoing");
          if (directory.j()) {
            return directory.e();
          }
        }
      }
      catch (Exception) {
      }
      return null;
    }
  
    public string d() {
      try {
        if (!currentPartner.Equals("") && !currentPartner.Equals("self")) {
          ipe81p directory = new ipe81p(dataDir + ipe81p.b() + EncodeDirName(currentPartner) + ipe81p.b() + "Pending");
          if (directory.j()) {
            return directory.e();
          }
        }
      }
      catch (Exception) {
      }
      return null;
    }
  
    public string aa() {
      try {
        if (!currentPartner.Equals("") && !currentPartner.Equals("self")) {
          ipe81p directory = new ipe81p(dataDir + ipe81p.b() + EncodeDirName(currentPartner) + ipe81p.b() + "PendingInfo");
          if (directory.j()) {
            return directory.e();
          }
        }
      }
      catch (Exception) {
      }
      return null;
    }
  
    public string w() {
      try {
        if (!currentPartner.Equals("") && !currentPartner.Equals("self")) {
          ipe81p directory = new ipe81p(dataDir + ipe81p.b() + EncodeDirName(currentPartner) + ipe81p.b() + "Sent");
          if (directory.j()) {
            return directory.e();
          }
        }
      }
      catch (Exception) {
      }
      return null;
    }
  
    public string k() {
      // Plain attribute accessors: getters return null when the key is absent, and setters store
      // the string as given, so a later save writes it out unless it is empty.
      return (string)ipe81id.a(attributes, EmailKey);
    }

    public void o(string value) {
      ipe81id.a(attributes, EmailKey, value);
    }

    public string x() {
      return (string)ipe81id.a(attributes, AsyncMdnUrlKey);
    }

    public void v(string value) {
      ipe81id.a(attributes, AsyncMdnUrlKey, value);
    }

    public string m() {
      return (string)ipe81id.a(attributes, SslCertPasswordKey);
    }

    public string an() {
      return (string)ipe81id.a(attributes, UrlKey);
    }

    public void p(string value) {
      ipe81id.a(attributes, UrlKey, value);
    }

    public string j() {
      return (string)ipe81id.a(attributes, OrganizationKey);
    }

    public void t(string value) {
      ipe81id.a(attributes, OrganizationKey, value);
    }

    public ipe81i ad() {
      // Returns null when no store is saved. Otherwise CreateCert rebuilds the certificate from
      // the four stored strings, deriving a store type when none was stored. am() and y() do the
      // same for the signing and SSL keys.
      string storeType = (string)ipe81id.a(attributes, EncryptionCertStoreTypeKey);
      string subject = (string)ipe81id.a(attributes, EncryptionCertSubjectKey);
      string store = (string)ipe81id.a(attributes, EncryptionCertKey);
      if (store == null) {
        return null;
      }
      string password = (string)ipe81id.a(attributes, EncryptionCertPasswordKey);

      return CreateCert(storeType, store, password, subject);
    }

    public void c(ipe81i cert) {
      // Stores au() as decimal text so that CreateCert can parse it back, and ao() converted with
      // ipe81bl.b. b(ipe81i) and a(ipe81i) store the same four values under the signing and SSL
      // keys.
      ipe81id.a(attributes, EncryptionCertStoreTypeKey, "" + cert.au());
      ipe81id.a(attributes, EncryptionCertKey, ipe81bl.b(cert.ao()));
      ipe81id.a(attributes, EncryptionCertPasswordKey, cert.aa());
      ipe81id.a(attributes, EncryptionCertSubjectKey, cert.ac());
    }

    public ipe81i am() {
      string storeType = (string)ipe81id.a(attributes, SigningCertStoreTypeKey);
      string subject = (string)ipe81id.a(attributes, SigningCertSubjectKey);
      string store = (string)ipe81id.a(attributes, SigningCertKey);
      if (store == null) {
        return null;
      }
      string password = (string)ipe81id.a(attributes, SigningCertPasswordKey);

      return CreateCert(storeType, store, password, subject);
    }

    public void b(ipe81i cert) {
      ipe81id.a(attributes, SigningCertStoreTypeKey, "" + cert.au());
      ipe81id.a(attributes, SigningCertKey, ipe81bl.b(cert.ao()));
      ipe81id.a(attributes, SigningCertPasswordKey, cert.aa());
      ipe81id.a(attributes, SigningCertSubjectKey, cert.ac());
    }

    public ipe81i y() {
      string storeType = (string)ipe81id.a(attributes, SslCertStoreTypeKey);
      string subject = (string)ipe81id.a(attributes, SslCertSubjectKey);
      string store = (string)ipe81id.a(attributes, SslCertKey);
      if (store == null) {
        return null;
      }
      string password = (string)ipe81id.a(attributes, SslCertPasswordKey);

      return CreateCert(storeType, store, password, subject);
    }

    public void a(ipe81i cert) {
      ipe81id.a(attributes, SslCertStoreTypeKey, "" + cert.au());
      ipe81id.a(attributes, SslCertKey, ipe81bl.b(cert.ao()));
      ipe81id.a(attributes, SslCertPasswordKey, cert.aa());
      ipe81id.a(attributes, SslCertSubjectKey, cert.ac());
    }

    public bool ao() {
      // Flag getters read through ParseBool, so an absent key reads as false; setters store "true"
      // or "false".
      return ParseBool((string)ipe81id.a(attributes, OptionSignKey));
    }

    public void b(bool value) {
      ipe81id.a(attributes, OptionSignKey, BoolToString(value));
    }

    public bool s() {
      return ParseBool((string)ipe81id.a(attributes, OptionEncryptKey));
    }

    public void h(bool value) {
      ipe81id.a(attributes, OptionEncryptKey, BoolToString(value));
    }

    public bool u() {
      return ParseBool((string)ipe81id.a(attributes, OptionCompressKey));
    }

    public void i(bool value) {
      ipe81id.a(attributes, OptionCompressKey, BoolToString(value));
    }

    public bool ab() {
      return ParseBool((string)ipe81id.a(attributes, RequireSignKey));
    }

    public void d(bool value) {
      ipe81id.a(attributes, RequireSignKey, BoolToString(value));
    }

    public bool al() {
      return ParseBool((string)ipe81id.a(attributes, RequestMdnKey));
    }

    public void g(bool value) {
      ipe81id.a(attributes, RequestMdnKey, BoolToString(value));
    }

    public bool g() {
      return ParseBool((string)ipe81id.a(attributes, RequireEncryptKey));
    }

    public void f(bool value) {
      ipe81id.a(attributes, RequireEncryptKey, BoolToString(value));
    }

    public bool ag() {
      // Unlike the other flags, a missing or empty value reads as true, which matches the default
      // SavePartnerProfile writes for new partners; ae() follows the same rule.
      string value = (string)ipe81id.a(attributes, RequestMdnSignedKey);
      if (value == null || value.Equals("")) {
        return true; // default to true
      }
      return ParseBool((string)ipe81id.a(attributes, RequestMdnSignedKey));
    }

    public void e(bool value) {
      ipe81id.a(attributes, RequestMdnSignedKey, BoolToString(value));
    }

    public bool ae() {
      string value = (string)ipe81id.a(attributes, RequestMdnSynchronousKey);
      if (value == null || value.Equals("")) {
        return true; // default to true
      }
      return ParseBool((string)ipe81id.a(attributes, RequestMdnSynchronousKey));
    }

    public void c(bool value) {
      ipe81id.a(attributes, RequestMdnSynchronousKey, BoolToString(value));
    }

    // methods

    public void q(string partner) {
      // Selecting a partner here lets the owner adjust the partner folder path before the profile
      // is read.
      SelectProfile(partner, true);
    }

    public void m(string partner) {
      // currentPartner is set before the data directory check, so it changes even when the save
      // then throws 602. "self" writes me.cfg, and any other name writes that partner's folder,
      // creating it if needed.
      currentPartner = partner;
      if (dataDir == null || dataDir.Length == 0) {
        throw new ipe81dd(602, "This operation requires data directory to be set.");
      }

      if (ipe81bl.c(partner, "self")) {
        SaveSelfProfile();
      }
      else {
        SavePartnerProfile(partner);
      }
    }

    public void r(string partner) {
      // currentPartner is cleared first, so afterwards no profile is selected. For "self" the
      // profile is emptied, and for a partner its folder is removed.
      currentPartner = "";
      if (dataDir == null || dataDir.Length == 0) {
        throw new ipe81dd(602, "This operation requires data directory to be set.");
      }

      if (ipe81bl.c(partner, "self")) {
        ResetSelfProfile();
      }
      else {
        DeletePartnerProfile(partner);
      }
    }

    public string w(string partner) {
      // Loads the named profile and returns it as text that includes DataDir. The finally block
      // reselects the previous profile even when the load throws. If none was selected before, the
      // exported profile stays current.
      string previousPartner = currentPartner;
      if (dataDir == null || dataDir.Length == 0) {
        throw new ipe81dd(602, "This operation requires data directory to be set.");
      }

      string result = "";
      try {
        SelectProfile(partner, true);
        if (partner.Equals("self")) {
          j2cs.ipe81j selfAggregate = BuildAggregate("MyInfo", true);
          result = selfAggregate.a();
        }
        else {
          j2cs.ipe81j partnerAggregate = BuildAggregate("PartnerInfo", true);
          result = partnerAggregate.a();
        }
      }
      finally {
        if (previousPartner != null && !previousPartner.Equals("")) {
          SelectProfile(previousPartner, false);
        }
      }
      return result;
    }

    public void n(string aggregate) {
      // Imports aggregate text whose root decides the profile. The map is not cleared first, so
      // the imported keys are merged into the current ones. Only ipe81dd errors are rewrapped as
      // 607; other exceptions pass through unchanged.
      try {
        LoadAggregate(aggregate, null, false);
      }
      catch (ipe81dd ex) {
        throw new ipe81dd(607, "Invalid aggregate: " + ipe81dd.c(ex));
      }
    }

    public void f() {
      // For each subdirectory whose decoded name matches the Organization stored in it, the owner
      // gets that name and the Url. Entries that fail are skipped. A data directory that fails n()
      // throws 601, and the finally block still reselects the previous profile.
      string previousPartner = currentPartner;
      if (dataDir == null || dataDir.Length == 0) {
        throw new ipe81dd(602, "This operation requires data directory to be set.");
      }

      ipe81p directory = new ipe81p(dataDir);
      try {
        if (directory.n()) {
          string[] entries = directory.g();
          if (entries != null) {
            for (int index = 0; index < entries.Length; index++) {
              try {
                ipe81p entry = new ipe81p(directory.e(), entries[index]);
                if (entry.n()) {
                  SelectProfile(DecodeDirName(entries[index]), false);

                  string organization = j();
                  if (owner != null && ipe81bl.c(organization, DecodeDirName(entries[index]))) {
                    owner.a(j(), an());
                  }
                }
              }
              catch (Exception) {
              }
            }
          }
        }
        else {
          throw new ipe81dd(601, "Cannot access data directory.");
        }
      }
      finally {
        if (previousPartner != null && !previousPartner.Equals("")) {
          SelectProfile(previousPartner, false);
        }
      }
    }

    public string l(string name) {
      // Generic access by any key. Keys added here are saved as element names by BuildAggregate
      // and read back by LoadAggregate.
      return (string)ipe81id.a(attributes, name);
    }

    public void a(string name, string value) {
      ipe81id.a(attributes, name, value);
    }

    public void ac() {
      // Passes every attribute of the current profile to the owner as a key and value pair;
      // nothing happens without an owner.
      if (owner != null) {
        IEnumerator keys = ipe81id.a(attributes);
        while (keys.MoveNext()) {
          string key = (string)keys.Current;
          string value = (string)ipe81id.a(attributes, key);
          owner.b(key, value);
        }
      }
    }

    public void ai() {
      // Also called from the constructor. It clears the existing map instead of replacing it, and
      // sets createDirectories back to true.
      xmlParser.ax();
      xmlParser.g(true);

      dataDir = "";
      currentPartner = "";
      createDirectories = true;
      attributes.Clear();
    }

    /// <summary>
    /// This member and the other empty-bodied ones below do nothing when called. Results are read
    /// from xmlParser through its query methods after each parse instead.
    /// </summary>
    public void a(byte[] data) {
    }

    public void b(string text) {
    }

    public void c(string name, string nameSpace, string value, bool flag) {
    }

    public void d(string text) {
    }

    /// <summary>
    /// Forwards code and message to the owner when there is one; otherwise they are dropped.
    /// </summary>
    public override void e8(int code, string message) {
      if (owner != null) {
        owner.a(code, message);
      }
    }

    public void e(string name, string[] values) {
    }

    public void f(string text) {
    }

    public void g(string text) {
    }

    public void h(string text) {
    }
    
    public void i(string name, string value) {
    }

    public void j(string name, string nameSpace, string value, bool flag) {
    }

    public void k(string name, string value) {
    }
  }
}
