/*
 * Holds the running quests and, only while the game is waiting, updates each one every frame and
 * removes it once it has finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestManager : SingletonBehaviour<QuestManager> {
	private Quest _lastCompletedQuest;
	private List<Quest> _activeQuests = new List<Quest>();

	public Quest LastCompletedQuest {
		get {
			return _lastCompletedQuest;
		}
	}

	/// <summary>
	/// The quest begins before the hero does, and the state then switches to waiting so that quest
	/// updates resume.
	/// </summary>
	public void IssueQuest(Quest quest, Hero hero) {
		_activeQuests.Add(quest);
		quest.Begin(hero);
		hero.BeginQuest();
		GameManager.State = GameState.Waiting;
	}

	private void Update() {
		if(GameManager.State != GameState.Waiting) return;

		for(int i = 0; i < _activeQuests.Count; i++) {
			Quest quest = _activeQuests[i];
			quest.Update();
			if(quest.HasFinished) {
				_activeQuests.Remove(quest);
				// Stepping i back after a removal keeps the quest that slid into this slot from
				// being skipped.
				i--;
			}
		}
	}

	public void SetLastCompletedQuest(Quest quest) {
		_lastCompletedQuest = quest;
	}
}
