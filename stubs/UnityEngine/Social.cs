// Stand-in for UnityEngine.SocialPlatforms.IAchievement (the members the game reads).
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; }
		bool completed { get; }
	}
}
