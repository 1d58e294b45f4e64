namespace nsoftware.core {
	/// <summary>
	/// Takes one object and returns one. The meaning of both is left to the caller and the target.
	/// </summary>
	internal delegate object WrapCallback(object A_0);
}
