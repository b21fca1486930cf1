/// <summary>
/// A local push notification whose construction and registration are left entirely to LocalPush.
/// </summary>
public class SevenDayRewardLocalPush : LocalPush
{
    public SevenDayRewardLocalPush(string key, string title, string message, float seconds) : base(key, title, message, seconds)
    {
    }

    public override void Register()
    {
        base.Register();
    }
}
