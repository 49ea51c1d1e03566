/*
 * Plain data for a hunt or errand quest and its gold, experience and fame rewards. The errand
 * fields are not set by the constructor, so they start as false and 0.
 */
using UnityEngine;

public class QuestData
{
	public enum QuestTypes {
		Hunt, Errand
	}
	public QuestTypes QuestType;
	public string Name;
	public Sprite Portrait;
	public string Description;
	public string By;
	public int Duration;
	public RewardData Rewards;

	public struct RewardData {
		public int Gold;
		public int Exp;
		public int Fame;
	}
	
	// Errand
	public bool IsErrandOngoing;
	public int ErrandStartTime;

	public QuestData(string name, QuestTypes type, string desc, string by, int duration, RewardData rewards)
	{
		Name = name;
		QuestType = type;
		Description = desc;
		By = by;
		Duration = duration;
		Rewards = rewards;
	}
}
