/*
 * Defines an enemy asset that holds its icon, drop item, respawn cooldown range and level. It also
 * computes the odds of killing a hero and rolls for drops.
 */
using System;
using UnityEngine;

public class Enemy : ScriptableObject {
    [SerializeField]
    Sprite _selectionIcon;

    [SerializeField]
    Item _dropReward;

    [SerializeField]
    IntRange _repopulationCooldown;

    [SerializeField]
    int _level = 1;

    public IntRange RepopulationCooldown {
        get {
            return _repopulationCooldown;
        }
    }

    public int Level {
        get {
            return _level;
        }
        set {
            _level = value;
        }
    }

    public Item DropReward {
        get {
            return _dropReward;
        }
    }

    public Sprite SelectionIcon {
        get {
            return _selectionIcon;
        }
    }

    static double NthRoot(double A, int N) {
        return System.Math.Pow(A, 1.0 / N);
    }

    /// <summary>
    /// The chance is 0.01 × (80^(1/9))^(level gap) + level × 0.01, capped at 1. A gap of nine
    /// levels multiplies the base by exactly 80. Example: a level 10 enemy against a level 1 hero
    /// gives 0.8 + 0.1 = 0.9, and a level 1 enemy against a level 1 hero gives 0.02.
    /// </summary>
    public float ChanceToKillHero(Hero hero) {
        int levelDelta = _level - hero.Level;
        float zeroLevelChance = 0.01f;
        float levelBonus = _level * 0.01f;
        float chance = (float)(zeroLevelChance * System.Math.Pow(NthRoot(80.0f, 9), levelDelta)) + levelBonus;
        if (chance > 1.0f) chance = 1.0f;
        return chance;
    }

    public bool DoesAwardDrop() {
        // Every kill has the same 80% drop chance, whatever the enemy's level.
        return RandomUtils.Chance(0.8f);
    }
}
