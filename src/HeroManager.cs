/*
 * Keeps the roster of heroes and, only while the game is waiting, runs two timers: one sends a
 * random idle hero to request a quest, the other tops the roster up to the desired count. New
 * heroes join both the roster and the idle pool. Dispatching takes a hero out of the idle pool,
 * ReturnHero puts it back, and RemoveDeadHero drops it from the roster and records its name with
 * the quest giver. The active hero is the one most recently dispatched.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroManager : SingletonBehaviour<HeroManager> {
	[SerializeField] private GameObject universalManPrefab;
	[SerializeField] private RangeFloat _dispatchCooldown;
	[SerializeField] private RangeFloat _newHeroSpawnCooldown;
	[SerializeField] private int _desiredHeroCount = 3;
	[SerializeField] private Sprite[] m_Shoulder;

	private float _timeTillNextHeroSpawn;
	private float _timeTillNextDispatch;

	private Hero _activeHero;

	private List<Hero> _heroes = new List<Hero>();
	private List<Hero> _idleHeroes = new List<Hero>();

	public Hero ActiveHero {
		get {
			return _activeHero;
		}
	}

	public int DesiredHeroCount {
		get {
			return _desiredHeroCount;
		}
		set {
			_desiredHeroCount = value;
		}
	}

	public List<Hero> Heroes {
		get {
			return _heroes;
		}
	}


	void Start() {
		CreateStartingHeroes();
	}

	private void CreateStartingHeroes() {
		// Always three heroes at start, whatever _desiredHeroCount holds.
		for(int i = 0; i < 3; i++) {
			SpawnNewHero();
		}
		// The spawn timer is left at zero, so the first frame that finds a shortfall draws a fresh
		// delay instead of spawning at once.
		_timeTillNextDispatch = _dispatchCooldown.ChooseRandom();
	}

	private void Update() {
		//only do flow control while the game is waiting
		if(GameManager.State == GameState.Waiting) {
			if(_idleHeroes.Count > 0) {
				// Each timer has two phases: at or below zero, a frame draws a new random delay;
				// later frames count it down and act on the frame it crosses zero, and the frame
				// after that rearms it.
				if(_timeTillNextDispatch > 0) {
					_timeTillNextDispatch -= Time.deltaTime;

					if(_timeTillNextDispatch <= 0) {
						DispatchNextHero();
					}
				} else {
					_timeTillNextDispatch = _dispatchCooldown.ChooseRandom();
				}
			}
			
			// A hero removed through RemoveDeadHero opens a slot that this refills after a random
			// delay.
			if(_heroes.Count < _desiredHeroCount) {
				if(_timeTillNextHeroSpawn > 0) {
					_timeTillNextHeroSpawn -= Time.deltaTime;

					if(_timeTillNextHeroSpawn <= 0) {
						SpawnNewHero();
					}
				} else {
					_timeTillNextHeroSpawn = _newHeroSpawnCooldown.ChooseRandom();
				}
			}
		}
	}

	public void ReturnHero(Hero hero) {
		// Puts the hero back in the idle pool so a later dispatch can choose it again; the hero
		// stays in _heroes the whole time.
		_idleHeroes.Add(hero);
	}

	public void RemoveDeadHero(Hero hero) {
		_heroes.Remove(hero);
		QuestGiver.Instance._heroesDied.Add(hero.Name);
	}

	private void SpawnNewHero() {
		Hero hero = new Hero();

		_idleHeroes.Add(hero);
		_heroes.Add(hero);
	}

	private void DispatchNextHero() {
		// The list is never empty here, because Update only counts down the dispatch timer while
		// idle heroes exist.
		Hero hero = RandomUtils.Choose(_idleHeroes);
		_idleHeroes.Remove(hero);

		_activeHero = hero;

		hero.RequestQuest();

		AudioManager.Instance.PlayRandomSound(AudioManager.Instance.heroSounds);

	}
}
