/*
 * Runs a quest that moves an item from the quest giver to a target zone and then brings the hero
 * home. The hero accepts only if a travel fee of 50 per unit of travel time from home is within
 * the reward times greed. Begin transfers the item and sets off, StartWork sends the hero straight
 * back, and Success removes the item from the hero.
 */
using UnityEngine;
using Game;

public class DeliverQuest : Quest {
    Item _deliveryItem;
    Zone _zoneToDeliverTo;

    public DeliverQuest(Zone zone, Inventory rewardInventory, Item deliveryItem, int score) : base(rewardInventory) {
        _zoneToDeliverTo = zone;
        _deliveryItem = deliveryItem;
        _score = score;
    }

    public override bool QuestIsAccepted(Hero hero) {
        if (GetTravelFee() > (RewardValue() * hero.Greed)) {
            return false;
        }
        return base.QuestIsAccepted(hero);
    }

    int GetTravelFee() {
        // Example: a travel time of 2.5 gives a fee of (int)125 = 125. Fractions of the product
        // are truncated.
        return (int)(50 * ZoneManager.Instance.CalculateTravelTime(ZoneManager.Instance.HomeZone, _zoneToDeliverTo));
    }

    public override void Begin(Hero hero) {
        base.Begin(hero);
        // The hero takes the item from the quest giver only when the quest begins, so the trial
        // quests that BuildQuestDialog builds to check a reward move nothing.
        QuestGiver.Instance.Inventory.RemoveItem(_deliveryItem);
        _hero.Inventory.AddItem(_deliveryItem);
        TravelToZone(_zoneToDeliverTo);
        Debug.Log("Delivery quest issued: " + hero.Name + " to the " + _zoneToDeliverTo.name + " to deliver " + _deliveryItem.name);
    }

    protected override void StartWork() {
        // There is no work phase at the destination; arriving is the delivery, so the hero turns
        // home at once.
        TravelToZone(ZoneManager.Instance.HomeZone);
    }

    protected override void Success() {
        base.Success();
        // The item leaves the hero's inventory only on success, and it doesn't return to the quest
        // giver.
        _hero.Inventory.RemoveItem(_deliveryItem);
        PopupManager.ShowDialog("Quest Complete!\n\n" + _hero.Name + " has delivered the " + _deliveryItem.name + " to the " + _zoneToDeliverTo.name + ".", _deliveryItem.IconSprite, new DialogOption("Splendid!", GameManager.Instance.QuestCompletionAcknowledgement));
    }
}
