/*
 * Checks a goblin kill quest with goal 2 against a fresh kill counter: only goblin kills move the
 * quest, while the counter's total counts every kill.
 */
using UnityEngine;
using Xunit;

public class QuestRulesTests {

	[Fact]
	public void KillQuestCountsOnlyItsOwnEnemyType() {
		Engine.Reset();
		AchievementGoalCount count = new GameObject("count").AddComponent<AchievementGoalCount>();
		QuestItem quest = QuestItem.Create(new QuestItemDummy { questName = "goblins", type = QuestType.goblin, goal = 2 });
		EnemyObjectBehaviour goblin = new GameObject("goblin").AddComponent<EnemyObjectBehaviour>();
		EnemyObjectBehaviour slime = new GameObject("slime").AddComponent<EnemyObjectBehaviour>();
		goblin.type = EnemyType.Goblin;
		slime.type = EnemyType.Slime;

		count.AddKillCount(goblin, false);
		count.AddKillCount(slime, false);
		Assert.False(quest.CheckIsQuestCompleted(count));

		// This second goblin kill reaches goal 2. The slime kill raised the total to 3 but did not
		// count toward the quest.
		count.AddKillCount(goblin, false);
		Assert.True(quest.CheckIsQuestCompleted(count));
		Assert.Equal(3, count.kills);
	}
}
