using nsoftware.core.j2cs;

namespace nsoftware.core {
    /// <summary>
    /// This internally used class handles the preamble.
    /// </summary>
    internal class ipe81h2 : ipe81e9 {
		///<summary>
		///Represents the global administering authority code.
		///</summary>
        private ipe81g standardName = new ipe81g();

		///<summary>
		///Indicates the version identifier of the standard
		///for this specific document.
		///</summary>
        private ipe81g standardVersion = new ipe81g();

		///<summary>
		///Variable to indicate whether the preamble will be serialized
		///with an xml version header.
		///</summary>
        private bool xmlHeader = true;

        public ipe81h2(object itsOwner) : base(itsOwner,"Preamble") {
			// Resets both fields to the default value and then calls a1(). Errors from the setters
			// are swallowed so construction always succeeds.
			c();
        }

		///<summary>
		///This method is for initializing.
		///</summary>
        protected internal void c() {
            try {
				a(ipe81cg.d);
				c(ipe81cg.d);
            } catch (ipe81dd) {
            } finally {
                base.a1();
            }
        }

        protected internal override string ei() {
            ipe81g bldr = new ipe81g();
			if (xmlHeader) {
				// The declaration and DOCTYPE come before the root element and are left out
				// entirely when xmlHeader is false.
				bldr.e("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\r\n");
				bldr.e("<!DOCTYPE Preamble SYSTEM \"Preamble_MS_V02_00.dtd\">\r\n");
			}
            base.a(bldr, "Preamble", 0, true);

            // Each value is written under a wrapper element with the code element inside it. ej()
            // reads back the same paths, so these names must be changed in both places together.
            base.a(bldr, "standardName", "GlobalAdministeringAuthorityCode", standardName, 1);
            base.a(bldr, "standardVersion", "VersionIdentifier", standardVersion, 1);

            base.a(bldr, "Preamble", 0);

            return bldr.a();
        }

        protected internal override void ej() {
            // The element paths must match the nesting produced by ei() exactly.
            base.a(standardName, "/Preamble/standardName/GlobalAdministeringAuthorityCode", true);
            base.a(standardVersion, "/Preamble/standardVersion/VersionIdentifier", true);
        }

		///<summary>
		///This method determines whether or not there is an XML header for the preamble.
		///</summary>
        public bool d() {
            return xmlHeader;
        }

		///<summary>
		///This method returns the globalAdministeringAuthorityCode
		///of the preamble.
		///</summary>
        public string b() {
            return standardName.a();
        }

		///<summary>
		///This method returns the version of the preamble.
		///</summary>
        public string a() {
            return standardVersion.a();
        }

        public void a(bool xm_header) {
            xmlHeader = xm_header;
        }

        public void a(string globalAdministeringAuthorityCode) {
            base.a(standardName, globalAdministeringAuthorityCode);
        }

        public void c(string versionIdentifier) {
            base.a(standardVersion, versionIdentifier);
        }
    }
}
