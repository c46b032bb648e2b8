/*
 * A singleton that owns the game clock and game-wide discovery state. While the state is Waiting
 * it adds up time, adds one hero at the halfway point, schedules trader visits and ends the game
 * when time runs out. Trader and quest dialogs move the state on through the acknowledgement
 * callbacks: WaitingToTrade goes to TradeVisit, and QuestCompletion goes to Waiting. Discovering
 * the first enemy or drop item unlocks the Slay or Collect quest type. The Issue methods build
 * quests with fresh reward inventories and hand them to QuestManager for the active hero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : SingletonBehaviour<GameManager> {
    GameState _state;
    Trader _trader;
    float _timeWaited;
    /// <summary>
    /// This is the previous frame's total, kept so Update can detect the frame that crosses the
    /// halfway mark.
    /// </summary>
    float _prevTimeWaited;
    /// <summary>
    /// Seconds left until the next trader visit, counted down only while Waiting.
    /// </summary>
    float _nextTraderArrival;

    [SerializeField]
    float _gameLength = 400;

    int _score;
    bool _showDebug;

    [SerializeField]
    float _traderVisitDelay = 40;

    List<Enemy> _knownEnemies = new List<Enemy>();
    List<Item> _knownDropItems = new List<Item>();
    List<Game.QuestType> _availableQuestTypes = new List<Game.QuestType>();

    /* PROPERTIES */
    public static int Score {
        get {
            return Instance._score;
        }
        set {
            Instance._score = value;
        }
    }

    public static GameState State {
        get {
            return Instance._state;
        }
        set {
            Instance._state = value;
        }
    }

    public Trader Trader {
        get {
            return _trader;
        }
    }

    public float GameLength {
        get {
            return _gameLength;
        }
    }

    public List<Enemy> KnownEnemies {
        get {
            return _knownEnemies;
        }
    }

    public List<Item> KnownDropItems {
        get {
            return _knownDropItems;
        }
    }

    public List<Game.QuestType> AvailableQuestTypes {
        get {
            return _availableQuestTypes;
        }
    }

    public float TimeWaited {
        get {
            return _timeWaited;
        }
    }

    void Start() {
        // Explore is available from the start, while Slay and Collect are unlocked by discoveries.
        EnableQuestType(Game.QuestType.Explore);
        // The first visit comes in 40 × 0.8–1.1 + 15 = 47–59 seconds with the default delay.
        _nextTraderArrival = _traderVisitDelay * UnityEngine.Random.Range(0.8f, 1.1f) + 15.0f;
    }

    void Update() {
        if (_state == GameState.Waiting) {
            _prevTimeWaited = _timeWaited;
            _timeWaited += Time.deltaTime;
            // The condition holds on the frame whose total crosses half the game length. For
            // example, with a length of 400, going from 199.98 to 200.01 fires once.
            if (_prevTimeWaited <= _gameLength / 2.0f && _timeWaited >= _gameLength / 2.0f) {
                // If a frame adds zero time while both totals sit exactly at the halfway value,
                // the condition would hold again. The inequality stops a second extra hero in that
                // case.
                if (_prevTimeWaited != _timeWaited) HeroManager.Instance.DesiredHeroCount += 1;
            }

            _nextTraderArrival -= Time.deltaTime;
            if (_nextTraderArrival <= 0.0f) {
                // The next interval is drawn from the current delay, and then the delay grows by
                // up to 5%. Later visits therefore drift further apart.
                _nextTraderArrival = _traderVisitDelay * UnityEngine.Random.Range(0.8f, 1.1f);
                _traderVisitDelay *= UnityEngine.Random.Range(1.0f, 1.05f);
                _trader = new Trader(5);

                AudioManager.Instance.PlayRandomSound(AudioManager.Instance.traderSounds);
                PopupManager.ShowDialog("A new trader has arrived!\n\nEnjoy your stock exchanging activities...", ResourceManager.Instance.traderSprite, new Game.DialogOption("Capital!", TraderArrivalAcknowledgement));

                // Leaving Waiting freezes the clock and the trader countdown until the dialog's
                // acknowledgement, and the trade after it, finish.
                _state = GameState.WaitingToTrade;

            }

            // The end of the game is checked only while Waiting, so the game can't end during a
            // trade or quest dialog.
            if (TimeWaited >= _gameLength) {
                EndGame(true);
            }
        }
        // Pressing Space, in any state, adds three instances of the first enemy's drop to the
        // quest giver and jumps straight to a trade visit.
        if (Input.GetKeyDown(KeyCode.Space)) {
            QuestGiver.Instance.Inventory.AddItem((Item)Instantiate(ResourceManager.Enemies[0].DropReward));
            QuestGiver.Instance.Inventory.AddItem((Item)Instantiate(ResourceManager.Enemies[0].DropReward));
            QuestGiver.Instance.Inventory.AddItem((Item)Instantiate(ResourceManager.Enemies[0].DropReward));
            _trader = new Trader(5);
            _state = GameState.TradeVisit;
        }

        if (Input.GetKeyDown(KeyCode.D)) {
            _showDebug = !_showDebug;
        }
    }

    public void EndGame(bool win) {
        if (win) {
            WinScreen.mainText = "YOU WIN!";
            WinScreen.scoreText = "RETIREMENT GOLD : " + QuestGiver.Instance.Score;
        }
        else {
            WinScreen.mainText = "YOU FAILED!";
            WinScreen.scoreText = "RETIREMENT GOLD : ZILCH";
        }
        // The results are passed to the "Win" scene through WinScreen's static fields, which are
        // set before the scene loads.
        Application.LoadLevel("Win");
    }

    public void TraderArrivalAcknowledgement() {
        // Each acknowledgement acts only in its matching state, so a callback arriving in any
        // other state is ignored.
        if (_state == GameState.WaitingToTrade) {
            _state = GameState.TradeVisit;
        }
    }

    public void QuestCompletionAcknowledgement() {
        if (_state == GameState.QuestCompletion) {
            _state = GameState.Waiting;
        }
    }

    void IssueExploreQuest() {
        List<Zone> validZones = new List<Zone>();

        if (validZones.Count == 0) {
            validZones = ZoneManager.Instance.Zones;
        }
        Zone targetZone = RandomUtils.Choose(validZones);
        Quest quest = new ExploreQuest(targetZone, new Inventory(), 50);
        QuestManager.Instance.IssueQuest(quest, HeroManager.Instance.ActiveHero);
    }

    void IssueSlayQuest() {
        Enemy enemy = RandomUtils.Choose(_knownEnemies);
        List<Zone> zonesWithEnemy = new List<Zone>();
        foreach (Zone zone in ZoneManager.Instance.Zones) {
            // The break makes each zone appear at most once, however many matching groups it has.
            foreach (EnemyGroup group in zone.EnemyGroups) {
                if (group.enemy == enemy) {
                    zonesWithEnemy.Add(zone);
                    break;
                }
            }
        }
        Zone zoneToSendHeroTo = RandomUtils.Choose(zonesWithEnemy);
        if (zonesWithEnemy.Count == 0) {
            Debug.Log("WARNING: No zones have this enemy in them?! (" + enemy.name + ")");
        }

        // Unity's integer Random.Range excludes its maximum, so the kill target is 3 to 9.
        Quest quest = new SlayQuest(zoneToSendHeroTo, new Inventory(), enemy, UnityEngine.Random.Range(3, 10), 50);
        QuestManager.Instance.IssueQuest(quest, HeroManager.Instance.ActiveHero);
    }

    void IssueCollectQuest() {
        Enemy enemy = RandomUtils.Choose(_knownEnemies);
        // The item to collect is the drop of a randomly chosen known enemy. The count is 3 to 9,
        // as for slay quests.
        Quest quest = new CollectQuest(new Inventory(), enemy.DropReward, UnityEngine.Random.Range(3, 10), 50);
        QuestManager.Instance.IssueQuest(quest, HeroManager.Instance.ActiveHero);
    }

    public bool DiscoverEnemy(Enemy enemy) {
        // The check runs before the add, so Slay is unlocked on the first call. The method returns
        // true only for an enemy not seen before.
        if (_knownEnemies.Count == 0) {
            EnableQuestType(Game.QuestType.Slay);
        }
        if (!_knownEnemies.Contains(enemy)) {
            _knownEnemies.Add(enemy);
            return true;
        }
        return false;
    }

    public bool DiscoverItem(Item item) {
        // In the same way, Collect is unlocked on the first item discovery, and the method returns
        // true only for a new item.
        if (_knownDropItems.Count == 0) {
            EnableQuestType(Game.QuestType.Collect);
        }
        if (!_knownDropItems.Contains(item)) {
            _knownDropItems.Add(item);
            return true;
        }
        return false;
    }

    public void EnableQuestType(Game.QuestType questType) {
        // The membership check keeps each quest type in the list only once.
        if (!_availableQuestTypes.Contains(questType)) {
            _availableQuestTypes.Add(questType);
        }
    }

    void OnGUI() {
    }
}
