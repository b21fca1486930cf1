/*
 * Consent for players in the EU: the terms of service, then personalised (targeting) ads, which
 * need the player to be 16 or older. Asked through Platform.SystemAlert; kept by Platform.
 */
using System;
using PriveLio;

public static class BMConsent
{
	public static void Begin(Action callback)
	{
		if (Platform.IsEU() && !Platform.IsTOSAgreed)
		{
			Platform.SystemAlert("consent", "Do you agree to the terms of service and privacy policy?", "agree", "cancel", agreed =>
			{
				Platform.IsTOSAgreed = agreed;
				if (agreed)
					ShowOptOutAdsSetting();
			});
		}
		if (callback != null)
			callback();
	}

	public static void ShowOptOutAdsSetting()
	{
		Platform.SystemAlert("ads", "Do you want ads personalised to you?", "yes", "no", agreed =>
		{
			Platform.IsTargetingAdsAgreed = agreed && Profile.Age >= 16;
		});
	}
}
