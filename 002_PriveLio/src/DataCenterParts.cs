// Holders that DataCenter creates and nothing reads yet.
public class LocalizationByUI
{
}

public class LocalizationGeneral
{
}

public class KeepAssertPoint
{
}
