using System;

// Tags a method with the cursor step it belongs to.
[AttributeUsage(AttributeTargets.Method)]
public class Mark : Attribute
{
	public enum MarkType
	{
		CURSOR_STEP_0,
		CURSOR_STEP_1,
		CURSOR_STEP_2,
	}

	public Mark(MarkType markType)
	{
	}
}
