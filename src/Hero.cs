/*
 * Models a randomly rolled hero with a name, type, colour, fighting skill and greed, and tracks
 * the hero's xp and level. Kills earn xp, and both xp and level-ups feed the quest giver's score.
 * Fight length and survival depend on the level gap with the enemy and on skill. The hero also
 * manages one on-screen UniversalMan figure, shown on a quest request and removed when a quest
 * begins.
 */
using Game;
using System;
using UnityEngine;

/* CHARACTER SIDE OF THE CHARACTER */

[System.Serializable]
public class Hero {
    int _xp = 0;
    string _name;
    HeroType _heroType;
    Inventory _inventory;
    Quest _currentQuest;
    UnityEngine.Color _colour;
    UniversalMan _universalMan;
    int _level = 1;
    float _fightingSkill; // 1.0 is an average character. 
    float _greed;

    public Hero() {
        _heroType = RandomUtils.ChooseEnumValue<HeroType>();
        _name = RandomUtils.Choose(ResourceManager.HeroNames.names) + " " + RandomUtils.Choose(ResourceManager.HeroNames.descriptors);
        _inventory = new Inventory();
        _colour = RandomUtils.Choose(ResourceManager.PersonColours);
        RangeFloat skillRange = new RangeFloat(0.7f, 1.3f);
        _fightingSkill = skillRange.ChooseRandom();
        // Greed is a second draw from the same range, scaled by fighting skill, so more skilled
        // heroes tend to be greedier.
        _greed = skillRange.ChooseRandom() * _fightingSkill;
    }

    public string Name {
        get {
            return _name;
        }
    }

    public Inventory Inventory {
        get {
            return _inventory;
        }
    }

    public Color Colour {
        get {
            return _colour;
        }
    }

    public int Level {
        get {
            return _level;
        }
    }

    public float Greed {
        get {
            return _greed;
        }
    }

    public float FightingSkill {
        get {
            return _fightingSkill;
        }
    }

    /* STATE FUNCTIONS */
    public void RequestQuest() {
        GameManager.State = GameState.QuestConstrution;
        Debug.Log(_name + " demands a quest!");
        ShowMan();
    }

    public void ShowMan() {
        // Each call replaces the hero's previous figure, so BeginQuest leaves none behind.
        if (_universalMan != null) _universalMan.Dissapear();
        _universalMan = ((GameObject)GameObject.Instantiate(ResourceManager.Instance.universalManPrefab)).GetComponent<UniversalMan>();
        _universalMan.SetHero(this);
        _universalMan.Appear();
    }

    public void BeginQuest() {
        // This needs ShowMan to have run first. The reference isn't cleared afterwards.
        _universalMan.Dissapear();
    }


    public void KillStuff(Enemy enemy, int numberOfEnemy, bool getsAward) {
        // A negative count throws, and zero awards nothing.
        if (numberOfEnemy < 0) {
            throw new Exception("No. Just, no.");
        }
        float xpMultiplier = 80.0f;

        double levelFactor = Math.Exp(enemy.Level - _level);
        // Xp per kill is (int)(80 × e^(enemy level − hero level)). At equal levels that is 80, one
        // level above is 217, and one level below is 29. It is computed once, so level-ups inside
        // the loop don't change it.
        int xp = (int)(xpMultiplier * levelFactor);

        while (numberOfEnemy > 0) {
            EarnXp(xp);
            numberOfEnemy--;
            if (getsAward) Inventory.AddItem(enemy.DropReward);
        }
    }

    public void EarnXp(int xp) {
        _xp += xp;
        QuestGiver.Instance.Score += xp;
        // A level is gained only above 1000 xp, so exactly 1000 doesn't level up. Example: 950 +
        // 217 = 1167 takes the hero to level 2, adds 400 to the score and leaves 167 xp.
        while (_xp > 1000) {
            _level += 1;
            QuestGiver.Instance.Score += _level * 200;
            _xp -= 1000;
        }
    }

    public float CalculateFightDuration(Enemy enemy) {
        // At equal levels with skill 1.0 a fight takes 3 seconds. With the enemy one level higher
        // and skill 1.2 it takes 3 × 2.718 / 1.2 ≈ 6.8 seconds.
        return 3.0f * (float)Math.Exp(enemy.Level - _level) * (1.0f / _fightingSkill);
    }

    public bool FightEnemy(Enemy enemy) {
        float chanceToDie = enemy.ChanceToKillHero(this);
        if (chanceToDie > 1.0f || chanceToDie < 0.0f) {
            throw new Exception("Not quite how stats works...");
        }
        System.Random rand = new System.Random();
        float roll = (float)rand.NextDouble();
        // The roll lies in [0,1), so with a chance of 0.02 the hero dies only on rolls above 0.98.
        if (roll > 1.0f - chanceToDie) {
            Debug.Log(Name + " was killed by a " + enemy.name);
            return false; // Die
        }
        return true; // Survive
    }

    public override string ToString() {
        // Example output: "Name L3 250xp".
        return Name + " L" + _level + " " + _xp + "xp";
    }
}
