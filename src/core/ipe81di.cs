namespace nsoftware.core {
	// The listener handed to the AS2 engines (ipe81ew, ipe81db) by the engines built on them (AS1 sender
	// ipe81du, AS3 receiver ipe81ix, ipe81z): it is none of their event interfaces, so the AS2 events go nowhere.
	internal class ipe81di {
	}
}
