/*
 * Runs a quest in which the hero hunts discovered enemies that drop a given item until enough
 * drops are collected, then heads home. QuestIsAccepted turns the quest down when the estimated
 * cost of collecting is more than the reward scaled by the hero's greed. Each WorkingUpdate either
 * counts down and resolves a fight with the chosen enemy in the current zone, or searches for a
 * zone where such an enemy can be found. On success, the quest giver's inventory receives the
 * items.
 */
using Game;
using UnityEngine;

public class CollectQuest : Quest {
    Item _item;
    int _numberOfItemsRequired;
    int _numberOfItemsCollected;
    Enemy _currentEnemy;
    float _fightTimeRemaining;

    public CollectQuest(Inventory rewardInventory, Item item, int numberOfItem, int scorePerUnit = 50) :base(rewardInventory) {
        _item = item;
        _numberOfItemsRequired = numberOfItem;
        _score = scorePerUnit * numberOfItem;
    }

    public override bool QuestIsAccepted(Hero hero) {
        // Cost grows faster than the item count. For example, 4 items for a level 4 hero cost
        // 4^1.5 × 5 = 40, so the hero refuses unless RewardValue() × Greed is at least 40.
        if (System.Math.Pow(_numberOfItemsRequired, 1.5f) * CostPerItem(hero) > (RewardValue() * hero.Greed)) {
            return false;
        }
        return base.QuestIsAccepted(hero);
    }

    /// <summary>
    /// The cast truncates the cost, so level 1 gives 1 and level 3 gives 3 (from 3.75).
    /// </summary>
    int CostPerItem(Hero hero) {
        return (int)(1.25f * hero.Level);
    }

    public override void Begin(Hero hero) {
        base.Begin(hero);
        Debug.Log("Collect quest issued: " + hero.Name + " to fetch " + _numberOfItemsRequired + " " + _item.name);
        _state = QuestState.Working;
        // No zone is picked here. The first WorkingUpdate finds _currentEnemy still null and calls
        // FindZoneWithItem.
        _targetZone = null;
    }

    /// <summary>
    /// Returns the first zone, in ZoneManager order, holding a discovered group that drops _item
    /// and has a count above zero. It also sets _currentEnemy as a side effect. It returns null
    /// when nothing matches, and WorkingUpdate then tries again on the next frame.
    /// </summary>
    Zone FindZoneWithItem() {
        foreach (Zone zone in ZoneManager.Instance.Zones) {
            foreach (EnemyGroup group in zone.EnemyGroups) {
                if (!group.discovered) continue;

                if (group.enemy.DropReward == _item && group.count > 0) {
                    _currentEnemy = group.enemy;
                    return zone;
                }
            }
        }
        return null;
    }

    protected override void WorkingUpdate() {
        if (_currentEnemy != null && _currentZone.HasLivingEnemy(_currentEnemy)) {
            _fightTimeRemaining -= Time.deltaTime;
            if (_fightTimeRemaining <= 0.0f) {
                if (_hero.FightEnemy(_currentEnemy)) {
                    _currentZone.KillEnemy(_currentEnemy, _hero);
                    // The drop is rolled only after a won fight. A kill without a drop still
                    // grants xp but doesn't bring the quest closer to completion.
                    bool getsDrop = _currentEnemy.DoesAwardDrop();
                    _hero.KillStuff(_currentEnemy, 1, getsDrop);
                    if (getsDrop) _numberOfItemsCollected++;
                    // The counter rises by at most one per kill, so an equality test catches the
                    // moment it reaches the target.
                    if (_numberOfItemsCollected == _numberOfItemsRequired) {
                        TravelToZone(ZoneManager.Instance.HomeZone);
                    }
                    else {
                        // Restarts the fight timer against the same enemy for the next kill.
                        StartWork();
                    }
                }
                else {
                    Failure();
                }
            }
        } else {
            Zone zone = FindZoneWithItem();
            if (zone != null) {
                TravelToZone(zone);
            }
        }
    }

    protected override void StartWork() {
        _fightTimeRemaining = _hero.CalculateFightDuration(_currentEnemy);
    }

    protected override void Success() {
        base.Success();
        string text = "Collect quest complete!\n\n";
        text += _hero.Name + " drops off " + _numberOfItemsCollected + " " + _item.name + " with a " + RandomUtils.Choose(ResourceManager.DropFlavorEvents) + ".";
        PopupManager.ShowDialog(text, _item.IconSprite, new DialogOption("Eggsalad!", GameManager.Instance.QuestCompletionAcknowledgement));

        // Adds _item to the quest giver _numberOfItemsRequired times, not _numberOfItemsCollected
        // times.
        for (int count = 0; count < _numberOfItemsRequired; count++) {
            QuestGiver.Instance.Inventory.AddItem(_item);
        }
    }
}
