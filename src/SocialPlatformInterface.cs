/// <summary>
/// Opens leaderboard and achievement screens, reports scores per RungameLeaderboard and
/// achievements by id.
/// </summary>
public interface SocialPlatformInterface {
	void Initialize();
	void OpenLeaderboard();
	void OpenAchievement();
	void ReportScore(RungameLeaderboard type, long score);
	void ReportAchievement(string id);
}
