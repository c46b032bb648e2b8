/*
 * Base quest life cycle, driven by a per-frame Update. A quest starts NotStarted in the home zone;
 * subclasses call TravelToZone, arrival anywhere but home switches to Working and calls StartWork,
 * and arrival home completes the quest through Success. Success returns the hero, moves the reward
 * gold and items from the quest giver to the hero, and ends the game as a loss if the giver runs
 * short. Failure marks the quest failed and takes the hero off the roster.
 */
using UnityEngine;

public class Quest {
	protected Inventory _rewardInventory;
	
	private float _travelTimeRemaining;
	protected Hero _hero;
	protected QuestState _state;
	protected Zone _currentZone;
	protected Zone _targetZone;
	protected int _score;
    
	/// <summary>
	/// Only Completed and Failed count as finished; QuestManager drops a quest from its active list
	/// once this is true.
	/// </summary>
	public bool HasFinished {
		get {
			return _state == QuestState.Completed || _state == QuestState.Failed;
		}
	}

	/// <summary>
	/// If subclassed, CALL THIS METHOD FIRST. Please.
	/// </summary>
	/// <param name="rewardInventory">Reward inventory.</param>
	protected Quest(Inventory rewardInventory) {
		// The zone manager must already have built its map, because HomeZone reads from the zone
		// grid.
		_currentZone = ZoneManager.Instance.HomeZone;
		_rewardInventory = rewardInventory;

		_state = QuestState.NotStarted;
        
	}

	public virtual void Begin(Hero hero) {
		_hero = hero;
	}

	private void TravellingUpdate() {
		_travelTimeRemaining -= Time.deltaTime;
		// Travel time is a grid distance counted down in seconds, e.g. a zone two cells away takes
		// two seconds.
		if(_travelTimeRemaining <= 0) {
			_currentZone = _targetZone;
			if(_targetZone == ZoneManager.Instance.HomeZone) {
				_state = QuestState.Completed;
				Success();
			} else {
				_state = QuestState.Working;
				StartWork();
			}
		}
	}

	protected virtual void WorkingUpdate() {

	}

	protected virtual void StartWork() {
        
	}

	public void Update() {
        
		// NotStarted, Completed and Failed do nothing here, so a finished quest stays inert.
		switch(_state) {
			case QuestState.Travelling:
				TravellingUpdate();
				break;
			case QuestState.Working:
				WorkingUpdate();
				break;
		}
	}

	protected void TravelToZone(Zone targetZone) {
		_targetZone = targetZone;
		_state = QuestState.Travelling;
		// Measured from the current zone, so the trip home starts from wherever the hero was
		// working.
		_travelTimeRemaining = ZoneManager.Instance.CalculateTravelTime(_currentZone, _targetZone);
	}

	protected virtual void Success() {
		HeroManager.Instance.ReturnHero(_hero);

		QuestManager.Instance.SetLastCompletedQuest(this);
		GameManager.State = GameState.QuestCompletion;
		_hero.ShowMan();
		AudioManager.Instance.PlayRandomSound(AudioManager.Instance.questSounds);

		Debug.Log(_hero.Name + " completed a thaaaaang.");

		// Gold is taken even if it pushes the giver's balance below zero, and a negative balance
		// ends the game as a loss.
		_hero.Inventory.AddGold(_rewardInventory.Gold);
		QuestGiver.Instance.Inventory.RemoveGold(_rewardInventory.Gold);
		if(QuestGiver.Instance.Inventory.Gold < 0) {
            GameManager.Instance.EndGame(false);
        }

        foreach (Item item in _rewardInventory.Items) {
			// An item the giver no longer holds ends the game as a loss and is skipped, and the
			// loop goes on with the remaining items.
			if(!QuestGiver.Instance.Inventory.HasItem(item)) {
                GameManager.Instance.EndGame(false);
                continue;
            } else {
                _hero.Inventory.AddItem(item);
			    QuestGiver.Instance.Inventory.RemoveItem(item);
            }
		}

		// The score fixed by the subclass goes through the Score setter, which also refreshes the
		// HUD.
		QuestGiver.Instance.Score += _score;

	}

	protected virtual void Failure() {
		// The hero is not returned to the idle pool, so it leaves the roster for good.
		_state = QuestState.Failed;
		HeroManager.Instance.RemoveDeadHero(_hero);
	}

	/// <summary>
	/// Defaults: certain success, a duration of 4 and acceptance always; subclasses override these.
	/// </summary>
	public virtual float EstimateSuccessChance(Hero hero) {
		return 1;
	}

	public virtual float EstimateDuration(Hero hero) {
		return 4;
	}

	public virtual bool QuestIsAccepted(Hero hero) {
		return true;
    }

    /// <summary>
    /// Items and gold count alike, e.g. items worth 30 and 20 with 50 gold give 100.
    /// </summary>
    public int RewardValue() {
        int value = 0;
        foreach (var item in _rewardInventory.Items) {
            value += item.Value;
        }
        value += _rewardInventory.Gold;

        return value;
    }
}
