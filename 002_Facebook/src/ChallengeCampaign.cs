/*
 * Reports the challenge as active only when ChallengeDataManager finds it enabled and the active
 * theme matches.
 */
using Spitfire;
using Syreza;

public class ChallengeCampaign
{
	public static string challengeCampaignPrefix = "xmas_";

	public static bool IsChallengeActive()
	{
		return Fenlera.Singleton<MasterCommanderBase>.Instance.ChallengeDataManager.IsXmasChallengeActive();
	}
}
