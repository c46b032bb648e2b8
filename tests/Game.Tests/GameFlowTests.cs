/*
 * Each test builds a fresh world through GameFlowBase: Load, or Round, which also pushes the hero
 * dispatch and trader arrival 1000 s away and runs one frame. It then drives the game as a player
 * would, with typed commands through Do, helper clicks that each run a frame, and game time
 * advanced by Host.Run or by Until, which fails past its limit. Assertions read the game's
 * singletons and the text that "show" prints, so they depend on those object names and printed
 * formats.
 */
using System;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

/// <summary>
/// The game's jobs through the program's own joining: its scenes, its data and its commands.
/// </summary>
public class GameFlowTests : GameFlowBase
{
    [Fact]
    public void Title_ShowsTheLocalisedPlayButton_AndPlayStartsTheRound()
    {
        Load("Title");
        string screen = Do("show");
        Assert.Contains("1. Title: \"QUEST GIVER\"", screen);
        Assert.Contains("2. Play: button, \"Play\"", screen);
        // Clicks by the number that show printed. The scene has switched by the time the command
        // returns.
        Do("click 2");
        Assert.Equal("UI", Host.SceneName);
    }

    [Fact]
    public void RoundStart_HasThreeHeroes_HomeAndItsFourHiddenNeighbours_Gold150_Score0()
    {
        Round();
        Assert.Equal(3, HeroManager.Instance.Heroes.Count);
        // The map is a 5 × 5 array indexed [x, y] with home at its centre. Only home and its four
        // orthogonal neighbours exist at the start.
        var map = ZoneManager.Instance.ZoneMap;
        Assert.True(map[2, 2].IsHomeTile);
        var neighbours = new[] { map[1, 2], map[3, 2], map[2, 1], map[2, 3] };
        Assert.All(neighbours, z => Assert.Equal("Unknown Area", z.name));
        Assert.Equal(5, map.Cast<Zone>().Count(z => z != null));
        // Zones holds the four neighbours but not home. Both sides are sorted by tile index, X * 5
        // + Y, so the order of the list does not matter.
        Assert.Equal(neighbours.OrderBy(z => z.X * 5 + z.Y), ZoneManager.Instance.Zones.OrderBy(z => z.X * 5 + z.Y));
        Assert.Equal("GOLD: 150", Obj("Gold").GetComponent<TextMesh>().text);
        Assert.Equal("0", Obj("Score").GetComponent<TextMesh>().text);
        Assert.Equal(new[] { QuestType.Explore }, GameManager.Instance.AvailableQuestTypes);
        Assert.False(Obj("BuildQuest").activeSelf);
        Assert.False(Obj("Trading").activeSelf);
    }

    [Fact]
    public void AHero_DemandsAQuest_AfterTheDispatchCooldown_WithAFigureCopiedFromItsPrefab()
    {
        Load("UI");
        // Load rather than Round keeps the scene's own dispatch cooldown, so the first demand is
        // expected between 5 and 15.1 s of game time.
        float waited = Until(() => GameManager.State == GameState.QuestConstrution, 15.1f);
        Assert.InRange(waited, 5, 15.1f);
        var hero = HeroManager.Instance.ActiveHero;
        Assert.Contains(hero.Name + " demands a quest!", Log);
        Assert.Equal("HeroShout", Host.SoundsPlayed.Last());
        Assert.True(Obj("BuildQuest").activeInHierarchy);
        Assert.Equal("NoQuest", Obj("TypeButton").GetComponent<Image>().sprite.name);
        var figure = Obj("Hero(Clone)");
        Assert.Equal(hero.Name, figure.transform.GetChild(0).GetComponent<TextMesh>().text);
        Assert.Equal(hero.Colour, figure.transform.GetChild(1).GetComponent<Image>().color);
        // The prefab's own label is still empty, so the hero's name was written only on the clone.
        Assert.Equal("", ResourceManager.Instance.universalManPrefab.transform.GetChild(0).GetComponent<TextMesh>().text);
    }

    [Fact]
    public void BuildingAQuest_TypeZoneAndReward_IssuesItOnlyWhenTheHeroAccepts()
    {
        Round();
        Demand();
        Do("click TypeButton");
        // Only Explore is available at the start, so Slay is listed but disabled.
        Assert.Contains("Slay: button (disabled)", Do("show"));
        Do("click Explore", "click ZoneButton");
        var zone = ZoneManager.Instance.ZoneMap[1, 2];
        // Tiles run column by column, so zone (1, 2) is tile 1 * 5 + 2 = 7 counting from 0, which
        // is the 8th ZoneTile line that show prints.
        Do("hover " + Nth(Do("show"), "ZoneTile(Clone)", 8));
        Assert.Equal("Unknown Area", Text("ZoneName"));
        // An undiscovered zone shows the Fog landscape and its placeholder name.
        Assert.Equal("Fog", Obj("Landscape").GetComponent<Image>().sprite.name);
        Click(Tile(zone));
        Assert.False(Obj("SelectZone").activeSelf);
        Assert.Equal("Unexplored", Obj("ZoneButton").GetComponent<Image>().sprite.name);
        Do("click RewardButton", "click MoreGold", "click RewardAccept");
        // A reward of 1 gold is too small, and the issue button stays disabled.
        Assert.Equal("INSUFFICIENT REWARD", Text("IssueButton"));
        Assert.Contains("IssueButton is disabled", Do("click IssueButton"));
        Do("click RewardButton");
        // The reward is kept between openings of its panel, so ten more clicks take it from 1 to
        // 11.
        Do(Enumerable.Repeat("click MoreGold", 10).ToArray());
        Do("click RewardAccept");
        Assert.Equal(11, Obj("BuildQuest").GetComponent<BuildQuestDialog>().Reward.Gold);
        Assert.Equal("ISSUE QUEST!", Text("IssueButton"));
        Assert.Contains("Explore quest issued", Do("click IssueButton"));
        Assert.Equal(GameState.Waiting, GameManager.State);
        Assert.False(Obj("BuildQuest").activeSelf);
        // Once the quest is issued, the dialog closes and the hero figure is removed.
        Assert.Null(Obj("Hero(Clone)"));
    }

    [Fact]
    public void ExploreQuest_DiscoversTheZone_PaysTheReward_AndAsksForAcknowledgement()
    {
        Round();
        Demand();
        var zone = ZoneManager.Instance.ZoneMap[1, 2];
        Issue("Explore", zone, 20);
        Until(() => GameManager.State == GameState.QuestCompletion, 4);
        Assert.True(zone.Discovered);
        // 7 fits the four starting neighbours plus (0, 2), (1, 1) and (1, 3), the neighbours of
        // (1, 2) that were not yet on the map. Home (2, 2) is already known.
        Assert.Equal(7, ZoneManager.Instance.Zones.Count);
        // 150 starting gold minus the 20 reward.
        Assert.Equal(130, QuestGiver.Instance.Inventory.Gold);
        Assert.Equal(50, QuestGiver.Instance.Score);
        Assert.Equal("QuestFanfare", Host.SoundsPlayed.Last());
        Assert.NotNull(Obj("Hero(Clone)"));
        // Popups appear after 0.75 s, so 0.8 s is enough for the completion message to show.
        Host.Run(0.8f);
        Assert.Equal("Quest Complete! / " + HeroManager.Instance.ActiveHero.Name + " has returned. / " + zone.name + " has been discovered!",
            Quoted(Do("show"), "Message"));
        Do("click Option");
        Assert.Equal(GameState.Waiting, GameManager.State);
    }

    [Fact]
    public void SlayQuest_KillsTheEnemies_AndTheirDropUnlocksCollecting()
    {
        var (zone, enemy) = Hunt();
        int score = QuestGiver.Instance.Score;
        int count = zone.EnemyGroups[0].count;
        // One MoreEnemies click asks for 2 kills, so the group shrinks by 2. Gold is 150 − 30 =
        // 120.
        Issue("Slay", zone, 30, "click EnemyButton", "click EnemyChoice", "click MoreEnemies");
        Until(() => GameManager.State == GameState.QuestCompletion, 10);
        Assert.Equal(count - 2, zone.EnemyGroups[0].count);
        Assert.Equal(score + 100, QuestGiver.Instance.Score);
        Assert.Equal(120, QuestGiver.Instance.Inventory.Gold);
        // The enemy's drop becomes a known item, which unlocks the Collect quest type.
        Assert.Equal(new[] { enemy.DropReward }, GameManager.Instance.KnownDropItems);
        Assert.Contains(QuestType.Collect, GameManager.Instance.AvailableQuestTypes);
        Host.Run(0.8f);
        string screen = Do("show");
        Assert.Contains("has murdered 2 " + enemy.name + ". / ", Quoted(screen, "Message"));
        Assert.Contains("Picture: image " + enemy.name, screen);
    }

    [Fact]
    public void CollectQuest_FightsUntilEnoughDrops_AndHandsThemToThePlayer()
    {
        var (zone, enemy) = Hunt();
        GameManager.Instance.DiscoverItem(enemy.DropReward);
        // Collect picks no zone, so null skips the zone picker. One MoreItems click asks for 2
        // drops.
        Issue("Collect", null, 100, "click ItemButton", "click ItemChoice", "click MoreItems");
        // The hero has to fight until enough drops fall, hence the longer 30 s limit.
        Until(() => GameManager.State == GameState.QuestCompletion, 30);
        Assert.Equal(2, QuestGiver.Instance.Inventory.ItemsList.Count(i => i == enemy.DropReward));
        // 150 − 100 = 50. The two drops come into the player's inventory.
        Assert.Equal(50, QuestGiver.Instance.Inventory.Gold);
        Host.Run(0.8f);
        Assert.Contains("drops off 2 " + enemy.DropReward.name + " with a ", Quoted(Do("show"), "Message"));
    }

    [Fact]
    public void DeliverQuest_CarriesTheItemThere_AndIsPaidOnReturn()
    {
        Round();
        var zone = ZoneManager.Instance.ZoneMap[1, 2];
        zone.Explore();
        // Items[0] is the Sword named in the completion message below.
        var sword = ResourceManager.Items[0];
        QuestGiver.Instance.Inventory.AddItem(sword);
        GameManager.Instance.EnableQuestType(QuestType.Deliver);
        Demand();
        var hero = HeroManager.Instance.ActiveHero;
        Issue("Deliver", zone, 110, "click DeliverButton", "click ItemChoice");
        // Issuing moves the item from the player's inventory to the hero's straight away, before
        // the hero sets out.
        Assert.Empty(QuestGiver.Instance.Inventory.ItemsList);
        Assert.Contains(sword, hero.Inventory.ItemsList);
        Until(() => GameManager.State == GameState.QuestCompletion, 3);
        Assert.Empty(hero.Inventory.ItemsList);
        // 150 − 110 = 40 gold, and the quest adds 150 to the score.
        Assert.Equal(40, QuestGiver.Instance.Inventory.Gold);
        Assert.Equal(150, QuestGiver.Instance.Score);
        Host.Run(0.8f);
        Assert.EndsWith(hero.Name + " has delivered the Sword to the " + zone.name + ".", Quoted(Do("show"), "Message"));
    }

    [Fact]
    public void AHero_WhoLosesAFight_DiesUnpaid_AndLeavesTheRoster()
    {
        var (zone, enemy) = Hunt();
        var hero = HeroManager.Instance.ActiveHero;
        // 10001 + 89001 = 99002 xp against a level-100 enemy. The quest is issued directly with an
        // empty reward, bypassing the dialog.
        hero.EarnXp(89001);
        enemy.Level = 100;
        QuestManager.Instance.IssueQuest(new SlayQuest(zone, new Inventory(), enemy, 1), hero);
        Until(() => !HeroManager.Instance.Heroes.Contains(hero), 10);
        Assert.Contains(hero.Name + " was killed by a " + enemy.name, Log);
        Assert.Contains(hero.Name, QuestGiver.Instance._heroesDied);
        // The dead hero is never paid, so the gold stays at its starting 150.
        Assert.Equal(150, QuestGiver.Instance.Inventory.Gold);
        Host.Run(1);
        Assert.Equal(GameState.Waiting, GameManager.State);
        Assert.Null(Obj("Popup(Clone)"));
    }

    [Fact]
    public void Popups_AppearAfterThreeQuartersOfASecond_OneAtATime_AndAreGoneWhenDismissed()
    {
        Round();
        bool answered = false;
        PopupManager.ShowDialog("first");
        PopupManager.ShowDialog("second", new DialogOption("Yes", () => answered = true), new DialogOption("No", null));
        Host.Run(0.7f);
        // After 0.7 s the popup is still waiting. The 0.05 s below brings the total to 0.75 s, and
        // then it appears.
        Assert.DoesNotContain("Message", Do("show"));
        Host.Run(0.05f);
        string screen = Do("show");
        Assert.Equal("first", Quoted(screen, "Message"));
        // A dialog shown without options gets a single Ok option.
        Assert.Contains("Option(Clone): button, \"Ok\"", screen);
        var first = Obj("Popup(Clone)");
        Do("click Option");
        // A destroyed object is still a live C# reference, so this uses the engine's == against
        // null rather than Assert.Null.
        Assert.True(first == null);
        screen = Do("show");
        // The second popup appears as soon as the first is dismissed, with no new delay.
        Assert.Equal("second", Quoted(screen, "Message"));
        Assert.Contains("\"No\"", screen);
        // The first Option is Yes, which sets answered. No has a null action.
        Do("click Option");
        Assert.True(answered);
        Assert.Null(Obj("Popup(Clone)"));
    }

    [Fact]
    public void ATrader_Visits_AndTradesAtItsPricesWhileEachSideCanPay()
    {
        Round();
        var player = QuestGiver.Instance.Inventory;
        var boots = ResourceManager.Items[4];
        player.AddItem(boots);
        // Setting _nextTraderArrival to 0.01 brings the trader at once. The 0.8 s run covers both
        // the arrival and the popup delay.
        Host.Set(GameManager.Instance, "_nextTraderArrival", 0.01f);
        Host.Run(0.8f);
        Assert.Equal("TraderBell", Host.SoundsPlayed.Last());
        Assert.Contains("Picture: image Trader", Do("show"));
        Do("click Option");
        Assert.Equal(GameState.TradeVisit, GameManager.State);
        var trader = GameManager.Instance.Trader;
        Assert.Equal(5, trader.Inventory.ItemsList.Count);

        var bought = Goods("TraderWares", 0);
        int price = trader.GetPrice(bought);
        // The price is expected within 70 % to 130 % of the item's value, with 0.5 allowed for
        // rounding.
        Assert.InRange(price, bought.Value * 0.7f - 0.5f, bought.Value * 1.3f + 0.5f);
        Do("drag " + Number(Do("show"), "TraderWares", 1) + " YourWares");
        Assert.Equal(150 - price, player.Gold);
        // The trader starts with 400 gold and gains exactly what the player paid.
        Assert.Equal(400 + price, trader.Inventory.Gold);
        Assert.Contains(bought, player.ItemsList);

        player.RemoveGold(player.Gold);
        var refused = Goods("TraderWares", 0);
        Do("drag " + Number(Do("show"), "TraderWares", 1) + " YourWares");
        Assert.DoesNotContain(refused, player.ItemsList);
        // Once the player's gold is gone, the purchase is refused. The item returns to the end of
        // the trader's four remaining wares, at index 3.
        Assert.Same(refused, Goods("TraderWares", 3));

        Do("drag " + Number(Do("show"), "YourWares", 1) + " TraderWares");
        // Selling the boots, the first of the player's wares, brings 25 gold from 0.
        Assert.Equal(25, player.Gold);
        Do("click PayMore");
        Assert.Equal(24, player.Gold);
        Assert.Equal(400 + price - 24, trader.Inventory.Gold);
        // The net gold shift to the trader is price − 25 + 1 = price − 24.
        Assert.Equal((price - 24).ToString(), Quoted(Do("show"), "GoldShift"));
        Do("click TradeAccept");
        Assert.Equal(GameState.Waiting, GameManager.State);
        Assert.Equal("CashRegister", Host.SoundsPlayed.Last());
        Assert.False(Obj("Trading").activeSelf);
        // After acceptance the boots are gone and only the bought item remains.
        Assert.Equal(new[] { bought }, player.ItemsList);
    }

    [Fact]
    public void TheRound_EndsInTheWinScene_AtTheEndOfTheFrameThatReachesItsLength()
    {
        Round();
        QuestGiver.Instance.Score = 77;
        float before = 0;
        while (Host.SceneName == "UI")
        {
            // TimeWaited is recorded before each frame. After the loop it holds the value from the
            // frame that ended the round, so the round length is 400 s and each frame is at most
            // 0.06 s.
            before = GameManager.Instance.TimeWaited;
            Host.Frame();
        }
        Assert.InRange(before, 400 - 0.06f, 400);
        string screen = Do("show");
        Assert.Contains("MainText: \"YOU WIN!\"", screen);
        // The Win scene prints the score set above as the retirement gold.
        Assert.Contains("ScoreText: \"RETIREMENT GOLD : 77\"", screen);
    }
    [Fact]
    public void TheRound_IsLost_WhenARewardTakesTheGoldBelowZero()
    {
        Round();
        Demand();
        // Gold falls to 150 − 145 = 5. Paying the 12 reward gives −7, and the round is lost.
        QuestGiver.Instance.Inventory.RemoveGold(145);
        Issue("Explore", ZoneManager.Instance.ZoneMap[1, 2], 12);
        // Both outcomes use the scene named "Win"; only its text differs.
        Until(() => Host.SceneName == "Win", 4);
        string screen = Do("show");
        Assert.Contains("MainText: \"YOU FAILED!\"", screen);
        Assert.Contains("ScoreText: \"RETIREMENT GOLD : ZILCH\"", screen);
    }

    [Fact]
    public void Enemies_Respawn_OneAtATimeAfterTheirCooldown_UpToTheGroupsSize()
    {
        Round();
        var zone = ZoneManager.Instance.ZoneMap[1, 2];
        zone.Explore();
        zone.Explore();
        var group = zone.EnemyGroups[0];
        int size = group.count;
        // Two enemies are removed from the group that the two Explore calls revealed. 9.9 s later
        // neither has come back.
        group.count -= 2;
        Host.Run(9.9f);
        Assert.Equal(size - 2, group.count);
        // Each Until counts from zero, so the second respawn is awaited over a fresh 20.1 s after
        // the first. The 30 s that follow show that the count never goes past the group's size.
        Until(() => group.count == size - 1, 10.2f);
        Until(() => group.count == size, 20.1f);
        Host.Run(30);
        Assert.Equal(size, group.count);
    }

    [Fact]
    public void AtHalfTime_OneMoreHeroJoins_Once()
    {
        Round();
        Until(() => HeroManager.Instance.DesiredHeroCount == 4, 201);
        // The extra hero is wanted at 200 s, half of the 400 s round, within one frame.
        Assert.InRange(GameManager.Instance.TimeWaited, 200, 200.06f);
        Until(() => HeroManager.Instance.Heroes.Count == 4, 40.1f);
        Host.Run(100);
        // 100 s later the desired count is still 4, so the extra hero was added only once.
        Assert.Equal(4, HeroManager.Instance.DesiredHeroCount);
    }

    [Fact]
    public void SpaceKey_GivesThreeDropsAndATrader_AndDKeyTogglesTheDebugView()
    {
        Round();
        Do("key Space");
        var drop = ResourceManager.Enemies[0].DropReward;
        // The three drops are instantiated copies, so their names end in "(Clone)". The same key
        // also starts a trader visit.
        Assert.Equal(3, QuestGiver.Instance.Inventory.ItemsList.Count(i => i.name == drop.name + "(Clone)"));
        Assert.Equal(GameState.TradeVisit, GameManager.State);
        Assert.True(Obj("Trading").activeSelf);
        // _showDebug is private and is read by reflection.
        var debug = typeof(GameManager).GetField("_showDebug", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Do("key D");
        Assert.True((bool)debug.GetValue(GameManager.Instance));
        Do("key D");
        Assert.False((bool)debug.GetValue(GameManager.Instance));
    }

    // --- the rules the jobs rest on ---

    [Fact]
    public void ZonePicker_RefusesHomeAndHiddenZonesOutsideExplore_AndLeavingExploreDropsAHiddenZone()
    {
        // Home (2, 2) is refused, so the picker stays open. The hidden (3, 2) is accepted only for
        // Explore.
        Round();
        var map = ZoneManager.Instance.ZoneMap;
        map[1, 2].Explore();
        map[1, 2].Explore();
        Demand();
        Do("click TypeButton", "click Explore", "click ZoneButton");
        Click(Tile(map[2, 2]));
        Assert.True(Obj("SelectZone").activeSelf);
        Click(Tile(map[3, 2]));
        Assert.Equal("Unexplored", Obj("ZoneButton").GetComponent<Image>().sprite.name);
        Do("click TypeButton", "click Slay");
        // Switching to Slay drops the hidden zone, which also leaves the enemy choice disabled.
        // Choosing (3, 2) again is refused.
        Assert.Equal("Hidden", Obj("ZoneButton").GetComponent<Image>().sprite.name);
        Assert.Contains("EnemyButton is disabled", Do("click EnemyButton"));
        Do("click ZoneButton");
        Click(Tile(map[3, 2]));
        Assert.True(Obj("SelectZone").activeSelf);
        Click(Tile(map[1, 2]));
        Assert.Equal(map[1, 2].name, Obj("ZoneButton").GetComponent<Image>().sprite.name);
        Do("click FewerEnemies");
        // FewerEnemies stops at 1. Ten MoreEnemies clicks stop at 9 here.
        Assert.Equal("1", Text("EnemyCount"));
        Do(Enumerable.Repeat("click MoreEnemies", 10).ToArray());
        Assert.Equal("9", Text("EnemyCount"));
    }

    [Fact]
    public void Commands_SayWhatMatchesNothing_AndADisabledButtonDoesNothing()
    {
        Round();
        Demand();
        Do("click TypeButton");
        Assert.Contains("nothing matches \"Nowhere\"", Do("click Nowhere"));
        // show runs first so that numbers exist, and 99 is beyond them.
        Assert.Contains("nothing matches \"99\"", Do("show", "click 99"));
        Assert.Contains("Slay is disabled", Do("click Slay"));
        Assert.True(Obj("SelectTask").activeSelf);
        // A disabled button leaves the dialog where it was, with no quest type chosen.
        Assert.Equal(QuestType.None, Obj("BuildQuest").GetComponent<BuildQuestDialog>().QuestType);
        Assert.Contains("no such key: Nope", Do("key Nope"));
    }

    [Fact]
    public void Exploring_TooFarForTheHerosLevel_MakesThemFlee_AndCostsScore()
    {
        Round();
        ZoneManager.Instance.ZoneMap[1, 2].Explore();
        var far = ZoneManager.Instance.ZoneMap[0, 2];
        far.Explore(1);
        // The first Explore(1) of the far zone (0, 2) passes. The second makes the level-1 hero
        // flee, costs 50 score and leaves no enemy groups there.
        Assert.Equal("They fled the " + far.name + " in terror and shame!", far.Explore(1));
        Assert.Equal(-50, QuestGiver.Instance.Score);
        Assert.Empty(far.EnemyGroups);
        var home = ZoneManager.Instance.HomeZone;
        string name = home.name;
        home.Explore();
        // Exploring home leaves its name unchanged.
        Assert.Equal(name, home.name);
    }

    [Fact]
    public void SlayQuest_ComesHome_WhenTheZoneRunsOutOfTheEnemy()
    {
        var (zone, enemy) = Hunt();
        // With only one enemy left while two are asked for, the hero comes home once the zone runs
        // out, reporting 1 kill.
        zone.EnemyGroups[0].count = 1;
        Issue("Slay", zone, 30, "click EnemyButton", "click EnemyChoice", "click MoreEnemies");
        Until(() => GameManager.State == GameState.QuestCompletion, 10);
        Host.Run(0.8f);
        Assert.Contains("has murdered 1 " + enemy.name + ".", Quoted(Do("show"), "Message"));
    }

    [Fact]
    public void BuildQuest_DropsAnEnemyNotInTheNewZone_AndShowsTheIssueButtonOnlyForACompleteQuest()
    {
        var (zone, enemy) = Hunt();
        var empty = ZoneManager.Instance.ZoneMap[3, 2];
        empty.Explore();
        GameManager.Instance.DiscoverItem(enemy.DropReward);
        Do("click TypeButton", "click Slay", "click ZoneButton");
        Click(Tile(zone));
        Do("click EnemyButton", "click EnemyChoice", "click RewardButton", "click MoreGold", "click RewardAccept", "click ZoneButton");
        Click(Tile(empty));
        // Moving the quest to a zone without the chosen enemy resets the enemy to Hidden and hides
        // IssueContainer.
        Assert.Equal("Hidden", Obj("EnemyButton").GetComponent<Image>().sprite.name);
        Assert.False(Obj("IssueContainer").activeSelf);
        Do("click ZoneButton");
        Click(Tile(zone));
        Do("click EnemyButton", "click EnemyChoice");
        Assert.True(Obj("IssueContainer").activeSelf);
        Do("click TypeButton", "click Collect");
        // Changing the type to Collect leaves the quest incomplete again, because no item is
        // chosen.
        Assert.False(Obj("IssueContainer").activeSelf);
    }

    [Fact]
    public void ReopeningTheBuildDialog_StartsWithAnEmptyReward_AndNoDeliveryItemTwice()
    {
        Round();
        ZoneManager.Instance.ZoneMap[1, 2].Explore();
        QuestGiver.Instance.Inventory.AddItem(ResourceManager.Items[0]);
        GameManager.Instance.EnableQuestType(QuestType.Deliver);
        Demand();
        Do("click TypeButton", "click Deliver", "click DeliverButton", "click ItemChoice");
        // key Space starts a trader visit that takes over from the open dialog, and TradeAccept
        // ends it. The next Demand then opens the dialog fresh.
        Do("click RewardButton", "click MoreGold", "click RewardAccept", "key Space", "click TradeAccept");
        Demand();
        Assert.True(Obj("BuildQuest").GetComponent<BuildQuestDialog>().Reward.IsEmpty);
        Assert.Equal("Hidden", Obj("RewardButton").GetComponent<Image>().sprite.name);
        Do("click TypeButton", "click Deliver", "click DeliverButton");
        // The Sword is listed once among the delivery choices, not once per opening.
        Assert.Single(Do("show").Split('\n'), l => l.Contains("\"Sword\""));
    }

    [Fact]
    public void Kills_EarnXp_AndEachLevelPastA1000XpAddsToTheScore()
    {
        Round();
        var hero = HeroManager.Instance.Heroes[0];
        var enemy = ResourceManager.Enemies[0];
        enemy.Level = 1;
        hero.KillStuff(enemy, 1, true);
        Assert.Equal(80, QuestGiver.Instance.Score);
        Assert.Equal(new[] { enemy.DropReward }, hero.Inventory.ItemsList);
        hero.EarnXp(920);
        Assert.Equal(1, hero.Level);
        hero.EarnXp(1);
        Assert.Equal(2, hero.Level);
        // 80 + 920 = 1000 leaves the hero at level 1. One more point passes 1000 and gives level
        // 2. The score rises by each of the 921 points plus 400 for the new level.
        Assert.Equal(80 + 921 + 400, QuestGiver.Instance.Score);
    }

    [Fact]
    public void Trading_ClearUndoesTheMovesAndTheirGold()
    {
        Round();
        var player = QuestGiver.Instance.Inventory;
        var boots = ResourceManager.Items[4];
        player.AddItem(boots);
        Do("key Space");
        Do("drag " + Number(Do("show"), "YourWares", 1) + " TraderWares");
        // Space first added three drops after the boots, and selling the boots, the first element,
        // brings 150 + 25 = 175.
        Assert.Equal(175, player.Gold);
        Do("click TradeClear");
        Assert.Equal(150, player.Gold);
        // TradeClear refunds the 25 gold. The boots come back at the end of the grid, at index 3
        // after the three drops.
        Assert.Same(boots, Goods("YourWares", 3));
        Assert.Contains(boots, player.ItemsList);
    }
}
