namespace nsoftware.core {
	// Listener of the MIME message ipe81fi.
	internal interface ipe81kv
	{
	}
}
