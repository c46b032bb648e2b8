using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

/// <summary>
/// Starts the program's scenes in a fresh world and plays them through Player.Commands, as a player types.
/// </summary>
public abstract class GameFlowBase
{
    readonly StringWriter _out = new StringWriter();
    Commands _player;

    protected string Log => _out.ToString();

    /// <summary>A fresh world with the program's scenes, the named one loaded (its Start not run yet).</summary>
    protected void Load(string scene)
    {
        Host.Reset();
        Language.LoadLanguage("EN", Application.streamingAssetsPath + "/Language.csv");
        Scenes.Register();
        _player = new Commands(_out);
        Host.LoadScene(scene);
    }

    /// <summary>The round started, with no hero asking and no trader coming until a test lets them.</summary>
    protected void Round()
    {
        Load("UI");
        Host.Set(HeroManager.Instance, "_dispatchCooldown", new RangeFloat(1000, 1000));
        Host.Set(GameManager.Instance, "_traderVisitDelay", 1000f);
        Host.Frame();
    }

    /// <summary>Lets one idle hero demand a quest now.</summary>
    protected void Demand()
    {
        Host.Set(HeroManager.Instance, "_timeTillNextDispatch", 0.01f);
        Until(() => GameManager.State == GameState.QuestConstrution, 1);
    }

    /// <summary>
    /// A neighbour of home explored until it has an enemy group, and a hero demanding a quest who is too strong
    /// to lose a fight against that enemy (whose level is then 0).
    /// </summary>
    protected (Zone, Enemy) Hunt()
    {
        Round();
        var zone = ZoneManager.Instance.ZoneMap[1, 2];
        zone.Explore();
        zone.Explore();
        Demand();
        HeroManager.Instance.ActiveHero.EarnXp(10001);
        var enemy = zone.EnemyGroups[0].enemy;
        enemy.Level = 0;
        return (zone, enemy);
    }

    /// <summary>Builds a quest in the dialog: type, zone, the type's own choices, a gold reward; then issues it.</summary>
    protected string Issue(string type, Zone zone, int gold, params string[] choices)
    {
        Do("click TypeButton", "click " + type);
        if (zone != null)
        {
            Do("click ZoneButton");
            Click(Tile(zone));
        }
        Do(choices);
        Do("click RewardButton");
        Do(Enumerable.Repeat("click MoreGold", gold).ToArray());
        return Do("click RewardAccept", "click IssueButton");
    }

    /// <summary>Runs the lines as typed commands and returns what they printed.</summary>
    protected string Do(params string[] lines)
    {
        var text = _out.GetStringBuilder();
        int from = text.Length;
        foreach (var line in lines)
        {
            _player.Run(line);
        }
        return text.ToString(from, text.Length - from);
    }

    /// <summary>Runs frames until done; the game time it took, failing past the limit.</summary>
    protected static float Until(Func<bool> done, float limit)
    {
        float waited = 0;
        while (!done())
        {
            Assert.True(waited < limit, "still waiting after " + limit + " s");
            Host.Frame();
            waited += Host.FrameTime;
        }
        return waited;
    }

    protected static void Click(GameObject go)
    {
        go.GetComponent<Button>().onClick.Invoke();
        Host.Frame();
    }

    /// <summary>The first object of that name in the scene, active or not.</summary>
    protected static GameObject Obj(string name)
    {
        var open = new Stack<Transform>(Host.Roots.Reverse().Select(r => r.transform));
        while (open.Count > 0)
        {
            var t = open.Pop();
            if (t.gameObject.name == name)
            {
                return t.gameObject;
            }
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                open.Push(t.GetChild(i));
            }
        }
        return null;
    }

    protected static string Text(string name) => Obj(name).GetComponent<Text>().text;

    /// <summary>The zone picker's tile for a zone (tiles run column by column).</summary>
    protected static GameObject Tile(Zone zone) => Obj("Map").transform.GetChild(zone.X * 5 + zone.Y).gameObject;

    /// <summary>The item on the k-th element of an inventory grid.</summary>
    protected static Item Goods(string area, int k) => Obj(area).transform.GetChild(k).GetComponent<InventoryItem>().Item;

    /// <summary>The number that show printed on the k-th line (from 1) containing the text.</summary>
    protected static string Nth(string screen, string text, int k) => Numbers(screen.Split('\n').Where(l => l.Contains(text)))[k - 1];

    /// <summary>The number that show printed on the k-th element (from 1) of an inventory grid.</summary>
    protected static string Number(string screen, string area, int k) =>
        Numbers(screen.Split('\n').SkipWhile(l => !l.Contains(area + ":")).Skip(1).TakeWhile(l => l.Contains("Goods(Clone)")))[k - 1];

    static string[] Numbers(IEnumerable<string> lines) => lines.Select(l => l.Trim().Split('.')[0]).ToArray();

    /// <summary>The quoted text show printed for the named object.</summary>
    protected static string Quoted(string screen, string name)
    {
        string line = screen.Split('\n').First(l => l.Contains(". " + name + ": \""));
        int start = line.IndexOf('"') + 1;
        return line.Substring(start, line.LastIndexOf('"') - start);
    }
}
