/*
 * Records an event's target zone and type. Its display name and icon are set after construction
 * through plain properties.
 */
using System;
using UnityEngine;

[Serializable]
public class GameEvent {
    Zone _targetZone;
    EventType _eventType;

    public GameEvent(Zone targetZone, EventType eventType) {
        _targetZone = targetZone;
        _eventType = eventType;
    }

    public Zone TargetZone {
        get {
            return _targetZone;
        }
    }

    public Sprite SelectionIcon { get; set; }

    public string Name { get; set; }
}
