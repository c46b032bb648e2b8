/*
 * Builds and owns the zone grid. Start places the inspector-set home zone in the centre cell and
 * fills its empty neighbours with hidden clones of randomly drawn zone assets; each later
 * discovery fills that zone's empty neighbours the same way. Each asset is drawn at most once, and
 * the home cell is never overwritten. While the game waits, every placed zone is ticked, and
 * travel time is the straight-line distance between grid coordinates.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZoneManager : SingletonBehaviour<ZoneManager> {
    [SerializeField] private Zone homeZone;
    [SerializeField] private int mapWidth = 5;
    [SerializeField] private int mapHeight = 5;
    
    private List<Zone> _zones = new List<Zone>();
    public List<Zone> Zones {
        get {
            return _zones;
        }
    }

    public Zone HomeZone {
        get {
            // Centre cell, e.g. (2, 2) on a 5 by 5 map; integer division already rounds down, so
            // FloorToInt changes nothing.
            return _zoneMap[Mathf.FloorToInt(mapWidth / 2), Mathf.FloorToInt(mapHeight / 2)];
        }
    }

    public Zone[,] ZoneMap {
        get {
            return _zoneMap;
        }
    }

    private Zone[,] _zoneMap;

    private List<Zone> _availableZones;

    // Use this for initialization
    void Start () {
        _zoneMap = new Zone[Instance.mapWidth, Instance.mapHeight];

        // A copy, so drawing zones removes them from this list and leaves the resource array as it
        // is.
        _availableZones = new List<Zone>(ResourceManager.Zones);

        PopulateZones();
    }

    void PopulateZones() {
        for(int y = 0; y < mapHeight; y++) {
            for (int x = 0; x < mapWidth; x++) {
                // A null cell means unplaced, which RevealAdjacentZones relies on.
                _zoneMap[x, y] = null;
            }
        }

        int homeX = Mathf.FloorToInt(mapWidth / 2);
        int homeY = Mathf.FloorToInt(mapHeight / 2);

        _zoneMap[homeX, homeY] = homeZone;
        homeZone.X = homeX;
        homeZone.Y = homeY;
        RevealAdjacentZones(homeZone);
    }

    public void AddZoneToMap(int x, int y, Zone zone) {
        _zoneMap[x, y] = zone;
        zone.X = x;
        zone.Y = y;
        // Every placed zone starts hidden; the home zone never passes through here, so it keeps
        // its name and is never ticked.
        zone.Hide();

        _zones.Add(zone);
    }

    public void RevealAdjacentZones(Zone zone) {
        if (zone.X - 1 >= 0) {
            // Each direction checks the map bounds, skips the home cell and fills only an empty
            // cell, so placed zones are never replaced.
            if (zone.X - 1 != Mathf.FloorToInt(mapWidth / 2) || zone.Y != Mathf.FloorToInt(mapHeight / 2)) {
                if (_zoneMap[zone.X - 1, zone.Y] == null) {
                    AddZoneToMap(zone.X - 1, zone.Y, GetRandomZone());
                }
            }
        }
        if (zone.Y - 1 >= 0) {
            if (zone.X != Mathf.FloorToInt(mapWidth / 2) || zone.Y - 1 != Mathf.FloorToInt(mapHeight / 2)) {
                if (_zoneMap[zone.X, zone.Y - 1] == null) {
                    AddZoneToMap(zone.X, zone.Y - 1, GetRandomZone());
                }
            }

        }
        if (zone.X + 1 < mapWidth) {
            if (zone.X + 1 != Mathf.FloorToInt(mapWidth / 2) || zone.Y != Mathf.FloorToInt(mapHeight / 2)) {
                if (_zoneMap[zone.X + 1, zone.Y] == null) {
                    AddZoneToMap(zone.X + 1, zone.Y, GetRandomZone());
                }
            }
        }
        if (zone.Y + 1 < mapHeight) {
            if (zone.X != Mathf.FloorToInt(mapWidth / 2) || zone.Y + 1 != Mathf.FloorToInt(mapHeight / 2)) {
                if (_zoneMap[zone.X, zone.Y + 1] == null) {
                    AddZoneToMap(zone.X, zone.Y + 1, GetRandomZone());
                }
            }
        }
    }

    Zone GetRandomZone() {
        Zone zone = RandomUtils.Choose(_availableZones);
        // Removing the drawn asset means each one is placed at most once; the clone gives each
        // cell its own instance, so hiding and renaming leave the asset unchanged.
        _availableZones.Remove(zone);
        return zone.CloneZone();
    }

    // Update is called once per frame
    void Update () {
        if(GameManager.State != GameState.Waiting) return;

        for (int i = 0; i < _zones.Count; i++) {
            _zones[i].Update();
        }
    }

    public float CalculateTravelTime(Zone from, Zone to) {
        // E.g. from (2, 2) to (3, 3) gives about 1.41.
        return Vector2.Distance(new Vector2(from.X, from.Y), new Vector2(to.X, to.Y));

    }
}
