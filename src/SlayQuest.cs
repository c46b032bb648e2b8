/*
 * Quest to kill a set number of one enemy type in a zone and come home. Begin sends the hero out;
 * at the zone each fight lasts a duration taken from the hero. A win kills one enemy and then
 * either starts the next fight or heads home at the quota, and a loss fails the quest. If the zone
 * runs out of that enemy, the hero also heads home. Acceptance weighs a cost that grows faster
 * than the kill count against the reward scaled by the hero's greed.
 */
using UnityEngine;

public class SlayQuest : Quest {
	private Zone _killZone;
	private Enemy _enemy;
	private int _numberOfEnemiesToKill;
	private float _fightTimeRemaining;
	private int _enemiesKilled;

	public SlayQuest(Zone zone, Inventory rewardInventory, Enemy enemyType, int numberOfEnemies, int scorePerUnit = 50) : base(rewardInventory) {
		_enemy = enemyType;
		_numberOfEnemiesToKill = numberOfEnemies;
		_killZone = zone;
		// Score is fixed at creation, e.g. 4 enemies at 50 each give 200.
		_score = scorePerUnit * numberOfEnemies;
	}

	public override bool QuestIsAccepted(Hero hero) {
		//refuse if numberOfEnemiesToKill ^ (3/2) * costPerEnemy + travelFee exceeds the reward scaled by the hero's greed
		if(System.Math.Pow(_numberOfEnemiesToKill, 3.0 / 2) * CostPerEnemy(hero) + GetTravelFee() > RewardValue() * hero.Greed) {
			return false;
		}
		return base.QuestIsAccepted(hero);
    }

	private int CostPerEnemy(Hero hero) {
		// Grows exponentially with the level gap and linearly with enemy level, e.g. enemy level 3
		// against hero level 2 gives (int)(2 * e) = 5 plus 15, so 20.
		return (int)(2 * System.Math.Exp(_enemy.Level - hero.Level)) + 5 * _enemy.Level;
    }

	private int GetTravelFee() {
		// Twice the one-way distance from home, truncated, e.g. a diagonal neighbour at 1.41 gives
		// 2.
		return (int)(2 * ZoneManager.Instance.CalculateTravelTime(ZoneManager.Instance.HomeZone, _killZone));
	}

    public override void Begin(Hero hero) {
		base.Begin(hero);
		TravelToZone(_killZone);

		Debug.Log("Slay quest issued: " + hero.Name + " to the " + _killZone.name + " to slay " + _numberOfEnemiesToKill + " " + _enemy.name);
	}

	protected override void WorkingUpdate() {
		// If the zone runs out of this enemy before the quota is met, the hero comes home with the
		// kills made so far.
		if(_killZone.HasLivingEnemy(_enemy)) {
			_fightTimeRemaining -= Time.deltaTime;
			if(_fightTimeRemaining <= 0) {
				if(_hero.FightEnemy(_enemy)) {
					// _currentZone equals the kill zone here, since arrival set it to the travel
					// target.
					_currentZone.KillEnemy(_enemy, _hero);
					_enemiesKilled++;
					_hero.KillStuff(_enemy, 1, _enemy.DoesAwardDrop());
					// Counts this quest's kills only; the zone's own group count drops inside
					// KillEnemy.
					if(_enemiesKilled == _numberOfEnemiesToKill) {
						TravelToZone(ZoneManager.Instance.HomeZone);
					} else {
						StartWork();
                    }
                } else {
					Failure();	
				}
			}
		} else {
			TravelToZone(ZoneManager.Instance.HomeZone);
		}
	}

	protected override void StartWork() {
		// Quest calls this on arrival at the kill zone, and WorkingUpdate calls it after each won
		// fight, so each enemy gets a fresh fight timer.
		_fightTimeRemaining = _hero.CalculateFightDuration(_enemy);
    }

	/// <summary>
	/// Chance of surviving every fight, e.g. a 0.1 kill chance over 3 enemies gives 0.9^3 = 0.729;
	/// zero enemies give 1.
	/// </summary>
	public float CalculateSuccessChance(Hero hero) {
		float successChance = 1;
		for(int i = 0; i < _numberOfEnemiesToKill; i++) {
			successChance *= 1 - _enemy.ChanceToKillHero(hero);
		}

		return successChance;
	}

	protected override void Success() {
		// The base call settles rewards and score before the dialog is built.
		base.Success();
		//do fancy success stuff cos you did a quest

		//Load up a flavour text box
		string displayText = "Quest Complete!\n\n";
		displayText += _hero.Name + " has murdered " + _enemiesKilled + " " + _enemy.name + ".";
        // The drop line appears only when DiscoverItem returns true for the enemy's drop reward.
        if(GameManager.Instance.DiscoverItem(_enemy.DropReward)) {
            displayText += "\n\n";
			displayText += _hero.Name + " was clutching a " + _enemy.DropReward.name;
        }
        PopupManager.ShowDialog(displayText, _enemy.SelectionIcon, new Game.DialogOption("Groovy!", GameManager.Instance.QuestCompletionAcknowledgement));
	}
}
