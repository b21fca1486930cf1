public static class SetPropUtil
{
	// Stores value in field; true when it changed.
	public static bool SetClass<T>(ref T field, T value) where T : class
	{
		if (Equals(field, value))
			return false;
		field = value;
		return true;
	}
}
