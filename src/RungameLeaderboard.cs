/// <summary>
/// Six boards, each passed to SocialPlatformInterface.ReportScore with a long score.
/// </summary>
public enum RungameLeaderboard {
	EXP,
	Distance,
	TotalDistance,
	Kills,
	TotalKills,
	Combo
}
