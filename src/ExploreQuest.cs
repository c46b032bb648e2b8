/*
 * Runs a quest that sends the hero to a zone, spends a fixed moment exploring there, and then
 * returns home. Acceptance compares a travel fee of 5 per unit of travel time with the reward
 * times greed. Success reports whatever text the zone's Explore call produces for the hero's
 * level.
 */
using Game;
using UnityEngine;

public class ExploreQuest : Quest {
    Zone _zoneToExplore;
    float _exploreTimeRemaining;

    public ExploreQuest(Zone zone, Inventory rewardInventory, int score = 50) : base(rewardInventory) {
        _zoneToExplore = zone;
        _score = score;
    }

    public override bool QuestIsAccepted(Hero hero) {
        if (GetTravelFee() > (RewardValue() * hero.Greed)) {
            return false;
        }
        return base.QuestIsAccepted(hero);
    }

    int GetTravelFee() {
        // Example: a travel time of 4 gives a fee of 20. This is a tenth of the delivery quest's
        // rate of 50 per unit.
        return (int)(5 * ZoneManager.Instance.CalculateTravelTime(ZoneManager.Instance.HomeZone, _zoneToExplore));
    }

    public override void Begin(Hero hero) {
        base.Begin(hero);
        TravelToZone(_zoneToExplore);
        Debug.Log("Explore quest issued: " + hero.Name + " to the " + _zoneToExplore.name);
    }

    protected override void WorkingUpdate() {
        // Counts down frame time set by StartWork. When it reaches zero, the hero is sent home.
        _exploreTimeRemaining -= Time.deltaTime;
        if (_exploreTimeRemaining <= 0.0f) {
            TravelToZone(ZoneManager.Instance.HomeZone);
        }
    }

    protected override void StartWork() {
        // Exploring always takes one second, whatever the zone or the hero.
        _exploreTimeRemaining = 1.0f;
    }

    protected override void Success() {
        base.Success();
        string text = "Quest Complete!\n\n";
        text += _hero.Name + " has returned.\n\n";
        // The zone's Explore result is appended to the dialog text, using the hero's level.
        text += _zoneToExplore.Explore(_hero.Level);
        PopupManager.ShowDialog(text, new DialogOption("Great!", GameManager.Instance.QuestCompletionAcknowledgement));
    }
}
