/*
 * Builds the game's ScriptableObject assets in code and stores them on a ResourceManager. Each
 * entry is an instance made by Named, given a blank sprite with the same name where it needs art,
 * and filled through Host.Set with field names. Fill runs while the UI scene is built, and the
 * home zone comes separately from Zone.
 */
using System;
using Game;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The game's data in its plainest working form: what the editor's assets and the ResourceManager's inspector
    /// would hold. Art is a blank sprite named after what it shows.
    /// </summary>
    static class Data
    {
        /// <summary>
        /// Twenty-four zones, none of them the home tile.
        /// </summary>
        static readonly string[] ZoneNames =
        {
            "Forest", "Swamp", "Hills", "Caves", "Desert", "Lake", "Ruins", "Meadow", "Marsh", "Crags", "Glade", "Dunes",
            "Tundra", "Jungle", "Canyon", "Moor", "Valley", "Peaks", "Grove", "Bog", "Steppe", "Fjord", "Badlands", "Woods",
        };

        public static void Fill(ResourceManager resources)
        {
            var zones = new Zone[ZoneNames.Length];
            for (int i = 0; i < zones.Length; i++)
            {
                zones[i] = Zone(ZoneNames[i], false);
            }
            Host.Set(resources, "_zones", zones);
            // Drop items are their own instances, separate from the five items in _items.
            Host.Set(resources, "_enemies", new[]
            {
                Enemy("Rat", 1, Item("Rat Tail", 2)),
                Enemy("Goblin", 1, Item("Goblin Ear", 4)),
                Enemy("Wolf", 2, Item("Wolf Pelt", 6)),
                Enemy("Troll", 3, Item("Troll Tooth", 10)),
            });
            Host.Set(resources, "_items", new[]
            {
                Item("Sword", 40), Item("Shield", 30), Item("Amulet", 60), Item("Potion", 15), Item("Boots", 25),
            });
            Host.Set(resources, "_heroNames", new HeroNames
            {
                names = new[] { "Bob", "Alva", "Gunnar", "Mira", "Tuck", "Zed" },
                descriptors = new[] { "the Brave", "the Greedy", "of the Hills", "the Unwashed" },
            });
            Host.Set(resources, "_dropFlavorEvents", new[] { "flourish", "grunt", "wink", "sigh of relief" });
            Host.Set(resources, "_personColours", new[] { new Color(1, 0, 0), new Color(0, 0.6f, 0), new Color(0.2f, 0.3f, 1), new Color(1, 0.8f, 0) });
            Host.Set(resources, "_prefixes", new[] { Modifier("Shiny", 20), Modifier("Cursed", 35), Modifier("Ancient", 60) });
            Host.Set(resources, "_suffixes", new[] { Modifier("the Bear", 30), Modifier("Fire", 45), Modifier("Doom", 80) });
            // traderSprite is a public field, so it is assigned directly instead of through
            // Host.Set.
            resources.traderSprite = new Sprite { name = "Trader" };
        }

        /// <summary>One entry per quest type, None included, in the enum's order.</summary>
        public static QuestData[] QuestIcons()
        {
            // The array holds every QuestType value, so data[i] always describes types[i].
            var types = (QuestType[])Enum.GetValues(typeof(QuestType));
            var data = new QuestData[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                data[i] = new QuestData();
                Host.Set(data[i], "m_Type", types[i]);
                // The None type gets the sprite "NoQuest"; every other type gets a sprite named
                // after itself.
                Host.Set(data[i], "m_IconSprite", new Sprite { name = types[i] == QuestType.None ? "NoQuest" : types[i].ToString() });
            }
            return data;
        }

        public static Zone Zone(string name, bool home)
        {
            var zone = Named<Zone>(name);
            Host.Set(zone, "_mapIcon", new Sprite { name = name });
            Host.Set(zone, "_isHomeTile", home);
            return zone;
        }

        static Enemy Enemy(string name, int level, Item drop)
        {
            var enemy = Named<Enemy>(name);
            Host.Set(enemy, "_selectionIcon", new Sprite { name = name });
            Host.Set(enemy, "_dropReward", drop);
            // Every enemy gets the same IntRange of 10 to 20.
            Host.Set(enemy, "_repopulationCooldown", new IntRange(10, 20));
            enemy.Level = level;
            return enemy;
        }

        static Item Item(string name, int value)
        {
            var item = Named<Item>(name);
            item.Value = value;
            Host.Set(item, "_iconSprite", new Sprite { name = name });
            return item;
        }

        static ItemModifier Modifier(string name, int value)
        {
            var modifier = Named<ItemModifier>(name);
            Host.Set(modifier, "_value", value);
            return modifier;
        }

        /// <summary>
        /// The asset's name is what show and the sprite names display.
        /// </summary>
        static T Named<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }
    }
}
