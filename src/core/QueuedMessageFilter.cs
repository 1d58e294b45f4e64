namespace nsoftware.core {
	// Selects the messages waiting in a mail queue folder: the files named *.queued.
	internal class QueuedMessageFilter : nsoftware.core.j2cs.ipe81q {
		public bool al(nsoftware.core.j2cs.ipe81p folder, string name) {
			return name.ToLower().EndsWith(".queued");
		}
	}
}
