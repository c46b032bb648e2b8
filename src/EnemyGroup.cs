using UnityEngine;

[System.Serializable]
public class EnemyGroup {
    public Enemy enemy;
    public int count;
    public bool discovered;

    /// <summary>
    /// Remembers the starting count as the level that respawning refills to. Serialized with the
    /// group, so a group set up in the inspector or loaded from an asset keeps it.
    /// </summary>
    [SerializeField] int _desiredCount;
    float _timeTillRespawn;

    public EnemyGroup(Enemy enemy, int count) {
        this.enemy = enemy;
        this.count = count;
        _desiredCount = count;
    }

    public void Update() {
        // Only one respawn timer runs at a time, so groups refill one enemy per cooldown.
        if (_timeTillRespawn > 0.0f) {
            _timeTillRespawn -= Time.deltaTime;

            if (_timeTillRespawn <= 0.0f) count++;
        }
        else {
            if (count < _desiredCount) {
                // A new cooldown is drawn only after the last one has finished and the group is
                // still short.
                _timeTillRespawn = enemy.RepopulationCooldown.ChooseRandom();
            }
        }
    }
}
