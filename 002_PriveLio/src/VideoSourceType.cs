/*
 * Where a rewarded video was asked for; passed to CBUtility.ShowVideo as its level value.
 */
public enum VideoSourceType
{
	Store
}
