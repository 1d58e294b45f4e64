namespace nsoftware.core {
	// Owner of the RNIF receiver engine (ipe81bk): the engine keeps it and raises nothing to it.
	internal interface ipe81ih {
	}
}
