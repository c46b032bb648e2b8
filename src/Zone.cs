/*
 * Map zone asset, cloned once per map cell. Zones placed by the zone manager start hidden under a
 * placeholder name. The first Explore discovers the zone, which restores its name and reveals its
 * neighbours. The next spawns one enemy group whose level grows with distance from home, and later
 * calls report the populations. KillEnemy counts groups down, HasLivingEnemy queries them and
 * Update ticks them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Zone : ScriptableObject {
    [SerializeField] private Sprite _mapIcon;
	[SerializeField] private bool _isHomeTile;
    

	private int _level;
	private bool _discovered;
	private int _x;
	private int _y;
	List<EnemyGroup> _enemyGroups = new List<EnemyGroup>();
	List<GameEvent> _events = new List<GameEvent>();

    string _oldName = string.Empty;

	public List<EnemyGroup> EnemyGroups {
		get {
			return _enemyGroups;
		}
	}

	public int X {
		get { 
			return _x; 
		}
		set {
			_x = value;
		}
	}

	public int Y {
		get { 
			return _y; 
		}
		set { 
			_y = value; 
		}
	}

	public Sprite MapIcon {
		get { 
			return _mapIcon; 
		}
	}

	public bool Discovered {
		get { 
			return _discovered; 
		}
	}

	public bool IsHomeTile {
		get {
			return _isHomeTile;
		}
	}

	public List<GameEvent> Events {
		get {
			return _events;
		}
	}

	/// <summary>
	/// Attempts to explore. If the zone has not been discovered, will discover the zone and return some 
	/// discovery text. If the zone has been discovered, will return some status text.
	/// </summary>
	/// <returns>The explore.</returns>
	public string Explore(int levelMax = 1) {
		if (!_discovered) {
			return Discover();
		}

		if(_enemyGroups.Count == 0) {
			//first discovered, create new enemies and discover them
			float discoveredLevel = (float)System.Math.Sqrt(System.Math.Pow(X - ZoneManager.Instance.HomeZone.X, 2) + System.Math.Pow(Y - ZoneManager.Instance.HomeZone.Y, 2));
            discoveredLevel -= 0.8f;
            discoveredLevel *= 1.75f;

            // With levelMax 1 the limit is 2, so the 2.1 zone makes the hero flee for a 50-point
            // score loss; no group is made, so a later Explore tries again.
            if (discoveredLevel > levelMax * 2) {
                QuestGiver.Instance.Score -= 50;
                return "They fled the " + name + " in terror and shame!";
            }
            
			// Count is 5 to 14, as the integer Random.Range excludes its upper bound.
			EnemyGroup enemies = new EnemyGroup(RandomUtils.Choose(ResourceManager.Enemies), UnityEngine.Random.Range(5, 15));
			// For 2.1 this picks from max(1, RoundToInt(1.1)) = 1 up to 3, as RoundToInt(4.1) = 4
			// is excluded.
			enemies.enemy.Level = UnityEngine.Random.Range(Mathf.Max(1, Mathf.RoundToInt(discoveredLevel - 1)), Mathf.RoundToInt(discoveredLevel + 2));
			
			_enemyGroups.Add(enemies);
			enemies.discovered = true;

			string discoveryString = enemies.count + " level " + enemies.enemy.Level + " " + enemies.enemy.name + "s have been discovered in the " + name;
			Debug.Log(discoveryString);
            GameManager.Instance.DiscoverEnemy(enemies.enemy);
            return discoveryString;
		} else {
			//return recon info
			string reconString = "There's nothing new in " + name;
            foreach (EnemyGroup group in _enemyGroups) {
				reconString += "\n\nThe local " + group.enemy.name + " population is " + group.count + ".";
			}

			return reconString;
		}

	}

	public void Update() {
		for(int i = 0; i < _enemyGroups.Count; i++) {
			_enemyGroups[i].Update();
		}
	}

	public void Hide() {
        // Saving the name first lets Discover restore it later.
        _oldName = name;
        name = "Unknown Area";
		_discovered = false;
	}

	public string Discover() {
        // Only a hidden zone has a saved name; the home zone is never hidden and keeps its own.
        if (_oldName != string.Empty) name = _oldName;

		string message = name + " has been discovered!";
		Debug.Log(message);

		_discovered = true;

		// Revealing places hidden zones in this zone's empty neighbouring cells, so the map grows
		// outward.
		ZoneManager.Instance.RevealAdjacentZones(this);

		return message;
	}

	public void KillEnemy(Enemy enemy, Hero hero) {
		foreach (EnemyGroup group in _enemyGroups) {
			if(group.enemy == enemy) {
				// Each kill adds the enemy's level to the score, on top of any quest score.
				QuestGiver.Instance.Score += enemy.Level;

				Debug.Log (enemy.name + " was killed by " + hero.Name + " in " + name);

                // Only the first group matching the enemy is decremented.
                group.count--;
				
                return;
            }
        }
	}

	public override string ToString() {
		string map_string = name + " [" + _x + "," + _y + "] (";
		foreach (EnemyGroup enemyGroup in _enemyGroups) {
			map_string += enemyGroup.enemy.name + " " + enemyGroup.count + " L" + enemyGroup.enemy.Level + ",";
		}
		map_string += ")";

		return map_string;
	}

	public Zone CloneZone() {
		Zone zone = Instantiate(this) as Zone;
        // Instantiate appends "(Clone)" to the name; removing it keeps the asset's name for
        // display.
        zone.name = zone.name.Replace("(Clone)", string.Empty);

        return zone;
    }

    public bool HasLivingEnemy(Enemy enemy) {
		for(int i = 0; i < _enemyGroups.Count; i++) {
			// A group at zero stays in the list but no longer counts as living.
			if(_enemyGroups[i].enemy == enemy && _enemyGroups[i].count > 0) {
				return true;
			}
		}

		return false;
	}
}
