namespace nsoftware.core {
	// Owner of the RNIF receiver engine (RnifServer): the engine keeps it and raises nothing to it.
	internal interface ipe81ih {
	}
}
