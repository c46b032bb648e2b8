/*
 * Singleton for the quest giver's inventory, level and score, starting with 150 gold. Setting
 * Score refreshes the HUD, and every frame redraws the gold text.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestGiver : SingletonBehaviour<QuestGiver> {
	private int _score;
	private Inventory _inventory;
	private int _level;
	public List<string> _heroesDied = new List<string>();
	
	public Inventory Inventory {
		get {
			return _inventory;
		}
	}

	public int Level {
		get {
			return _level;
		}
	}

	/// <summary>
	/// Reads and writes go through Instance, so any QuestGiver object changes the singleton's
	/// score.
	/// </summary>
	public int Score {
		get {
			return Instance._score;
		}
		set {
			Instance._score = value;
			HUD.Instance.SetScoreText(value.ToString());
		}
	}

	public override void Awake() {
		base.Awake();
		
		//create inventory with starting gold
		_inventory = new Inventory();
		_inventory.AddGold(150);
	}

	private void Update() {
		HUD.Instance.SetGoldText("GOLD: " + _inventory.Gold);
	}
}
