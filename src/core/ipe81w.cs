namespace nsoftware.core {
	// Owner of the GISB receiver engine (ipe81g2): the engine keeps it and raises nothing to it.
	internal interface ipe81w {
	}
}
