// Stands in for CloudOnce's generated CloudIDs, Achievements and Leaderboards (the entries the game names),
// with UnifiedAchievement and UnifiedLeaderboard. Each id is the entry's name.
using System;
using Trollpants.CloudOnce.Internal;

namespace Trollpants.CloudOnce
{
	public static class CloudIDs
	{
		public static class AchievementIDs
		{
			public static string Dieonetime { get { return nameof(Dieonetime); } }
			public static string colleagues2tocollect { get { return nameof(colleagues2tocollect); } }
			public static string Collect1colleaguesat5Lv { get { return nameof(Collect1colleaguesat5Lv); } }
			public static string Evolution5times { get { return nameof(Evolution5times); } }
			public static string arrivedonthe50thfloor { get { return nameof(arrivedonthe50thfloor); } }
			public static string Inheritto1times { get { return nameof(Inheritto1times); } }
		}
	}

	public static class Achievements
	{
		public static UnifiedAchievement Collect5000Gold { get; } = new UnifiedAchievement(nameof(Collect5000Gold));
		public static UnifiedAchievement Collect10000Gold { get; } = new UnifiedAchievement(nameof(Collect10000Gold));
		public static UnifiedAchievement Collect100000Gold { get; } = new UnifiedAchievement(nameof(Collect100000Gold));
		public static UnifiedAchievement Collect1000000Gold { get; } = new UnifiedAchievement(nameof(Collect1000000Gold));
		public static UnifiedAchievement Collect10000000Gold { get; } = new UnifiedAchievement(nameof(Collect10000000Gold));
		public static UnifiedAchievement arrivedonthe50thfloor { get; } = new UnifiedAchievement(CloudIDs.AchievementIDs.arrivedonthe50thfloor);
		public static UnifiedAchievement arrivedonthe100thfloor { get; } = new UnifiedAchievement(nameof(arrivedonthe100thfloor));
		public static UnifiedAchievement arrivedonthe500thfloor { get; } = new UnifiedAchievement(nameof(arrivedonthe500thfloor));
		public static UnifiedAchievement arrivedonthe1000thfloor { get; } = new UnifiedAchievement(nameof(arrivedonthe1000thfloor));
		public static UnifiedAchievement arrivedonthe3000thfloor { get; } = new UnifiedAchievement(nameof(arrivedonthe3000thfloor));
		public static UnifiedAchievement Inheritto1times { get; } = new UnifiedAchievement(CloudIDs.AchievementIDs.Inheritto1times);
		public static UnifiedAchievement Inheritto5times { get; } = new UnifiedAchievement(nameof(Inheritto5times));
		public static UnifiedAchievement Inheritto10times { get; } = new UnifiedAchievement(nameof(Inheritto10times));
		public static UnifiedAchievement Inheritto30times { get; } = new UnifiedAchievement(nameof(Inheritto30times));
		public static UnifiedAchievement Inheritto100times { get; } = new UnifiedAchievement(nameof(Inheritto100times));
		public static UnifiedAchievement Evolution5times { get; } = new UnifiedAchievement(CloudIDs.AchievementIDs.Evolution5times);
		public static UnifiedAchievement Evolution10times { get; } = new UnifiedAchievement(nameof(Evolution10times));
		public static UnifiedAchievement Evolution30times { get; } = new UnifiedAchievement(nameof(Evolution30times));
		public static UnifiedAchievement Evolution100times { get; } = new UnifiedAchievement(nameof(Evolution100times));
		public static UnifiedAchievement Dieonetime { get; } = new UnifiedAchievement(CloudIDs.AchievementIDs.Dieonetime);
		public static UnifiedAchievement Diefivetimes { get; } = new UnifiedAchievement(nameof(Diefivetimes));
		public static UnifiedAchievement Dietentimes { get; } = new UnifiedAchievement(nameof(Dietentimes));
		public static UnifiedAchievement Die30times { get; } = new UnifiedAchievement(nameof(Die30times));
		public static UnifiedAchievement Die100times { get; } = new UnifiedAchievement(nameof(Die100times));
		public static UnifiedAchievement colleagues2tocollect { get; } = new UnifiedAchievement(CloudIDs.AchievementIDs.colleagues2tocollect);
		public static UnifiedAchievement colleagues5tocollect { get; } = new UnifiedAchievement(nameof(colleagues5tocollect));
		public static UnifiedAchievement colleagues10tocollect { get; } = new UnifiedAchievement(nameof(colleagues10tocollect));
		public static UnifiedAchievement colleagues15tocollect { get; } = new UnifiedAchievement(nameof(colleagues15tocollect));
		public static UnifiedAchievement Collect1colleaguesat5Lv { get; } = new UnifiedAchievement(CloudIDs.AchievementIDs.Collect1colleaguesat5Lv);
		public static UnifiedAchievement Collect3colleaguesat5Lv { get; } = new UnifiedAchievement(nameof(Collect3colleaguesat5Lv));
		public static UnifiedAchievement Collect10colleaguesat5Lv { get; } = new UnifiedAchievement(nameof(Collect10colleaguesat5Lv));
	}

	public static class Leaderboards
	{
		public static UnifiedLeaderboard HighestStage { get; } = new UnifiedLeaderboard(nameof(HighestStage));
	}
}

namespace Trollpants.CloudOnce.Internal
{
	public class UnifiedAchievement
	{
		public string ID { get; private set; }

		public UnifiedAchievement(string id)
		{
			ID = id;
		}

		// percent, as reported through Cloud.Provider.Achievements
		public double Progress
		{
			get
			{
				double progress;
				return Cloud.Provider.Achievements.Progress.TryGetValue(ID, out progress) ? progress : 0;
			}
		}
	}

	public class UnifiedLeaderboard
	{
		public string ID { get; private set; }
		public long Score { get; private set; }

		public UnifiedLeaderboard(string id)
		{
			ID = id;
		}

		/// <summary>
		/// The score stays only in this object's memory and is lost when the process ends; only a
		/// score above the best so far replaces it, so zero or a negative score is never kept.
		/// CloudOnce's SubmitScore sends the score to the platform's leaderboard service instead.
		/// </summary>
		public void SubmitScore(long score)
		{
			if (score > Score)
				Score = score;
		}
	}
}
