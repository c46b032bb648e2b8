/*
 * Builds each scene's objects in code when its builder runs. Register must run before
 * Host.LoadScene can find a scene. Builders create GameObjects with Make, add components, fill
 * named fields through Host.Set and add click listeners that point at component methods. Templates
 * that are later copied are built as roots with no parent and passed to Host.MakeAsset, and their
 * component or object is stored in the field of whatever spawns them. In the UI scene every dialog
 * receives the same DialogController, and that controller is then given each dialog, so the two
 * sides refer to each other.
 */
using Game;
using PelviVio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Builds the scenes "Title", "UI" and "Win" in code, as Unity's scene files would: objects, components,
    /// serialized fields (set before any Awake) and the buttons wired to the methods the inspector would name.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene("Title", BuildTitle);
            Host.RegisterScene("UI", BuildUI);
            Host.RegisterScene("Win", BuildWin);
        }

        static void BuildTitle()
        {
            Label(Make("Title", null), "QUEST GIVER");
            var play = Make("Play", null);
            // The Text starts empty, so show lists Play only as "button" until something fills it.
            Label(play, "");
            Host.Set(play.AddComponent<LocalizeText>(), "_key", "PLAY");
            play.AddComponent<Button>().onClick.AddListener(play.AddComponent<PlayButton>().GoToNextScence);
        }

        static void BuildWin()
        {
            var win = Make("Win", null);
            var screen = win.AddComponent<WinScreen>();
            // Both WinScreen fields point at empty Texts on child objects.
            Host.Set(screen, "_mainText", Label(Make("MainText", win), ""));
            Host.Set(screen, "_scoreText", Label(Make("ScoreText", win), ""));
        }

        static void BuildUI()
        {
            var managers = Make("Managers", null);
            managers.AddComponent<GameManager>();
            var heroes = managers.AddComponent<HeroManager>();
            Host.Set(heroes, "_dispatchCooldown", new RangeFloat(5, 15));
            Host.Set(heroes, "_newHeroSpawnCooldown", new RangeFloat(20, 40));
            managers.AddComponent<QuestManager>();
            // The home zone "Village" is built apart from the 24 zones that Fill adds and is the
            // only one flagged as home.
            Host.Set(managers.AddComponent<ZoneManager>(), "homeZone", Data.Zone("Village", true));
            managers.AddComponent<QuestGiver>();
            var resources = managers.AddComponent<ResourceManager>();
            // Fill runs first, and the hero template is then stored on ResourceManager and on
            // HeroManager, which both receive the same object.
            Data.Fill(resources);
            resources.universalManPrefab = HeroFigurePrefab();
            Host.Set(heroes, "universalManPrefab", resources.universalManPrefab);

            var audio = Make("Audio", null);
            // AudioManager plays through the AudioSource it gets from its own object, so the
            // source sits on the same "Audio" object.
            audio.AddComponent<AudioSource>();
            var sounds = audio.AddComponent<AudioManager>();
            // Each sound list holds a single named clip.
            sounds.traderSounds = new[] { new AudioClip { name = "TraderBell" } };
            sounds.heroSounds = new[] { new AudioClip { name = "HeroShout" } };
            sounds.questSounds = new[] { new AudioClip { name = "QuestFanfare" } };
            sounds.cashSounds = new[] { new AudioClip { name = "CashRegister" } };

            var hud = Make("HUD", null).AddComponent<HUD>();
            // Score starts as "0" and Gold starts empty; both are TextMesh, which show prints in
            // quotes.
            Host.Set(hud, "_scoreText", Mesh(Make("Score", hud.gameObject), "0"));
            Host.Set(hud, "_goldText", Mesh(Make("Gold", hud.gameObject), ""));

            var dialogs = Make("Dialogs", null);
            var controller = dialogs.AddComponent<DialogController>();
            // A single goods template serves both the reward transfer and the trading transfer.
            var goods = GoodsPrefab();
            Host.Set(controller, "m_BuildQuest", BuildQuest(dialogs, controller));
            Host.Set(controller, "m_SelectTask", SelectTask(dialogs, controller));
            Host.Set(controller, "m_SelectZone", SelectZone(dialogs, controller));
            Host.Set(controller, "m_SelectEnemyType", SelectEnemy(dialogs, controller));
            Host.Set(controller, "m_SelectItemType", SelectItem(dialogs, controller));
            Host.Set(controller, "m_SelectReward", SelectReward(dialogs, controller, goods));
            Host.Set(controller, "m_Trading", Trading(dialogs, controller, goods));
            Host.Set(controller, "m_QuestData", Data.QuestIcons());

            Host.Set(Make("Popups", null).AddComponent<PopupManager>(), "_popupDialogPrefab", PopupPrefab());
        }

        #region Dialogs

        static BuildQuestDialog BuildQuest(GameObject parent, DialogController controller)
        {
            var d = Dialog<BuildQuestDialog>("BuildQuest", "BUILD A QUEST", parent, controller);
            var go = d.gameObject;
            // The same "Hidden" sprite is the dialog's hidden sprite and the starting image of all
            // five icon buttons.
            var hidden = Art("Hidden");
            Host.Set(d, "m_HiddenSprite", hidden);
            Host.Set(d, "m_ExploreSprite", Art("Unexplored"));
            Host.Set(d, "m_RewardSprite", Art("Reward"));
            Host.Set(d, "m_TypeIcon", IconButton("TypeButton", go, d.OnQuestTypeClicked, hidden));
            var zone = Make("ZoneContainer", go);
            Host.Set(d, "m_ZoneContainer", zone);
            Host.Set(d, "m_ZoneIcon", IconButton("ZoneButton", zone, d.OnZoneClicked, hidden));

            var slay = Make("SlayDetails", go);
            Host.Set(d, "m_SlayDetails", slay);
            var enemy = IconButton("EnemyButton", slay, d.OnEnemyTypeClicked, hidden);
            // The enemy button starts disabled, so clicking it prints "is disabled" until its
            // interactable flag is set.
            enemy.GetComponent<Button>().interactable = false;
            Host.Set(d, "m_EnemyIcon", enemy);
            Host.Set(d, "m_EnemyButton", enemy.GetComponent<Button>());
            // The count runs from 1 to 9 and its label starts at "1".
            Host.Set(d, "m_EnemyCounter", Counter("EnemyCount", slay, 1, 9, "MoreEnemies", "FewerEnemies"));

            var collect = Make("CollectDetails", go);
            Host.Set(d, "m_CollectDetails", collect);
            Host.Set(d, "m_CollectableIcon", IconButton("ItemButton", collect, d.OnItemTypeClicked, hidden));
            Host.Set(d, "m_CollectCounter", Counter("ItemCount", collect, 1, 9, "MoreItems", "FewerItems"));

            var deliver = Make("DeliverDetails", go);
            Host.Set(d, "m_DeliverDetails", deliver);
            Host.Set(d, "m_DeliverIcon", IconButton("DeliverButton", deliver, d.OnDeliveryItemClicked, hidden));

            Host.Set(d, "m_RewardIcon", IconButton("RewardButton", go, d.OnRewardClicked, hidden));
            var issue = Make("IssueContainer", go);
            Host.Set(d, "m_IssueQuestContainer", issue);
            // m_RewardButton receives this issue button, and m_IssueQuestLabel receives the Text
            // on that same object, because TextButton puts the label and the button together.
            var issueButton = TextButton("IssueButton", issue, "ISSUE QUEST!", d.StartQuest);
            Host.Set(d, "m_RewardButton", issueButton);
            Host.Set(d, "m_IssueQuestLabel", issueButton.GetComponent<Text>());
            return d;
        }

        static SelectTaskDialog SelectTask(GameObject parent, DialogController controller)
        {
            var d = Dialog<SelectTaskDialog>("SelectTask", "QUEST TYPE", parent, controller);
            // The four types omit None; button i and m_Types[i] describe the same type.
            var types = new[] { QuestType.Explore, QuestType.Slay, QuestType.Collect, QuestType.Deliver };
            var buttons = new Button[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                // Copies the loop counter so each lambda captures its own index; capturing i
                // directly would give every button the value 4 once the loop ends.
                int index = i;
                buttons[i] = IconButton(types[i].ToString(), d.gameObject, () => d.OnTaskSelected(index), Art(types[i].ToString())).GetComponent<Button>();
            }
            Host.Set(d, "m_Types", types);
            Host.Set(d, "m_QuestButtons", buttons);
            TextButton("Close", d.gameObject, "CLOSE", d.Hide);
            return d;
        }

        static SelectZoneDialog SelectZone(GameObject parent, DialogController controller)
        {
            var d = Dialog<SelectZoneDialog>("SelectZone", "WHERE?", parent, controller);
            var go = d.gameObject;
            Host.Set(d, "m_Content", Make("Map", go).transform);
            var info = Make("ZoneInfo", go);
            Host.Set(d, "m_InfoContainer", info);
            Host.Set(d, "m_LandscapeImage", Icon(Make("Landscape", info), null));
            Host.Set(d, "m_ZoneName", Label(Make("ZoneName", info), ""));
            Host.Set(d, "m_EnemyContent", Make("Monsters", info).transform);
            Host.Set(d, "m_EventContent", Make("Events", info).transform);
            Host.Set(d, "m_HiddenAreaIcon", Art("Fog"));

            // Templates have no parent, so they are roots of their own, and they are passed to
            // MakeAsset before being stored.
            var monster = Make("MonsterInfo", null);
            var m = monster.AddComponent<MonsterInfoElement>();
            Host.Set(m, "m_Icon", Icon(monster, null));
            Host.Set(m, "m_NameText", Label(Make("Name", monster), ""));
            Host.Set(m, "m_CountText", Label(Make("Count", monster), ""));
            Host.MakeAsset(monster);
            Host.Set(d, "m_MonsterInfoPrefab", m);

            var gameEvent = Make("EventInfo", null);
            var e = gameEvent.AddComponent<EventInfoElement>();
            Host.Set(e, "m_Icon", Icon(gameEvent, null));
            Host.Set(e, "m_NameText", Label(Make("Name", gameEvent), ""));
            Host.MakeAsset(gameEvent);
            Host.Set(d, "m_EventInfoPrefab", e);

            var icon = Make("MonsterIcon", null);
            var i = icon.AddComponent<ZoneMonsterIconElement>();
            Host.Set(i, "m_Icon", Icon(icon, null));
            Host.Set(i, "m_ScaleInterpolation", new InterpolationVector3(15, Vector3.one * 0.5f, Vector3.one));
            Host.MakeAsset(icon);

            var tile = Make("ZoneTile", null);
            var t = tile.AddComponent<SelectZoneElement>();
            // The tile's own Button forwards clicks to its SelectZoneElement.
            tile.AddComponent<Button>().onClick.AddListener(t.OnClickedHandler);
            Host.Set(t, "m_Image", Icon(Make("Land", tile), null));
            Host.Set(t, "m_HiddenIcon", Art("Fog"));
            Host.Set(t, "m_IconPrefab", i);
            Host.Set(t, "m_Content", Make("Monsters", tile).transform);
            Host.Set(d, "m_ElementPrefab", Host.MakeAsset(tile));
            TextButton("Close", go, "CLOSE", d.Hide);
            return d;
        }

        static SelectEnemyTypeDialog SelectEnemy(GameObject parent, DialogController controller)
        {
            var d = Dialog<SelectEnemyTypeDialog>("SelectEnemy", "WHICH ENEMY?", parent, controller);
            Host.Set(d, "m_Content", Make("List", d.gameObject).transform);
            var choice = Make("EnemyChoice", null);
            var c = choice.AddComponent<SelectEnemyTypeElement>();
            choice.AddComponent<Button>().onClick.AddListener(c.OnClickedHandler);
            Host.Set(c, "m_IconImage", Icon(choice, null));
            Host.Set(c, "m_NameText", Label(Make("Name", choice), ""));
            Host.MakeAsset(choice);
            Host.Set(d, "m_SelectEnemyTypeElementPrefab", c);
            TextButton("Close", d.gameObject, "CLOSE", d.Hide);
            return d;
        }

        static SelectItemTypeDialog SelectItem(GameObject parent, DialogController controller)
        {
            var d = Dialog<SelectItemTypeDialog>("SelectItem", "WHICH ITEM?", parent, controller);
            Host.Set(d, "m_Content", Make("List", d.gameObject).transform);
            var choice = Make("ItemChoice", null);
            var c = choice.AddComponent<SelectItemTypeElement>();
            choice.AddComponent<Button>().onClick.AddListener(c.OnClickedHandler);
            Host.Set(c, "m_IconImage", Icon(choice, null));
            Host.Set(c, "m_NameText", Label(Make("Name", choice), ""));
            Host.MakeAsset(choice);
            Host.Set(d, "m_SelectItemTypeElementPrefab", c);
            TextButton("Close", d.gameObject, "CLOSE", d.Hide);
            return d;
        }

        static SelectRewardDialog SelectReward(GameObject parent, DialogController controller, InventoryItem goods)
        {
            var d = Dialog<SelectRewardDialog>("SelectReward", "REWARD", parent, controller);
            // Yours and the reward side share the goods template, with titles YOURS and REWARD.
            Host.Set(d, "m_Transfer", Transfer(d.gameObject, "YourItems", "RewardItems", "REWARD", goods));
            Host.Set(d, "m_GoldShifter", Shifter(d.gameObject, "Reward", "MoreGold", "LessGold"));
            TextButton("RewardAccept", d.gameObject, "ACCEPT", d.Accept);
            TextButton("RewardClear", d.gameObject, "CLEAR", d.Clear);
            return d;
        }

        static TradingDialog Trading(GameObject parent, DialogController controller, InventoryItem goods)
        {
            var d = Dialog<TradingDialog>("Trading", "TRADING", parent, controller);
            Host.Set(d, "m_Transfer", Transfer(d.gameObject, "YourWares", "TraderWares", "TRADER'S", goods));
            Host.Set(d, "m_GoldShifter", Shifter(d.gameObject, "Trader", "PayMore", "PayLess"));
            TextButton("TradeAccept", d.gameObject, "ACCEPT", d.Accept);
            TextButton("TradeClear", d.gameObject, "CLEAR", d.Clear);
            return d;
        }

        /// <summary>Two inventory grids side by side; an item dropped over a grid's rectangle lands in it.</summary>
        static InventoryTransfer Transfer(GameObject parent, string nameA, string nameB, string titleB, InventoryItem goods)
        {
            var t = Make("Transfer", parent).AddComponent<InventoryTransfer>();
            // Area A is placed at x -150 and area B at x 150.
            Host.Set(t, "m_AreaA", Area(t, nameA, "YOURS", -150, goods));
            Host.Set(t, "m_AreaB", Area(t, nameB, titleB, 150, goods));
            return t;
        }

        static InventoryArea Area(InventoryTransfer transfer, string name, string title, float x, InventoryItem goods)
        {
            var go = Make(name, transfer.gameObject);
            Label(go, title);
            var rect = (RectTransform)go.transform;
            rect.position = new Vector3(x, 0, 0);
            rect.sizeDelta = new Vector2(250, 250);
            go.AddComponent<GridLayoutGroup>();
            var grid = go.AddComponent<GridContainer>();
            // The drop area is the grid's own 250 by 250 rect, and the transfer area is the
            // InventoryTransfer's transform.
            Host.Set(grid, "_dropArea", rect);
            Host.Set(grid, "_transferArea", transfer.transform);
            var area = go.AddComponent<InventoryArea>();
            Host.Set(area, "m_ItemPrefab", goods);
            return area;
        }

        static GoldShifter Shifter(GameObject parent, string otherName, string more, string less)
        {
            var go = Make("Gold", parent);
            var s = go.AddComponent<GoldShifter>();
            Host.Set(s, "m_OtherName", otherName);
            Host.Set(s, "m_OtherNameText", Label(Make("OtherName", go), ""));
            Host.Set(s, "m_PlayerValueText", Label(Make("YourGold", go), ""));
            Host.Set(s, "m_OtherValueText", Label(Make("OtherGold", go), ""));
            // Both bounds are 0 here, so the label starts as "0".
            Host.Set(s, "m_Counter", Counter("GoldShift", go, 0, 0, more, less));
            return s;
        }

        static IntegerCounter Counter(string name, GameObject parent, int min, int max, string more, string less)
        {
            var go = Make(name, parent);
            var c = go.AddComponent<IntegerCounter>();
            // The label starts at the minimum, for example "1" for the enemy and item counts.
            Host.Set(c, "m_Text", Label(go, min.ToString()));
            Host.Set(c, "m_Min", min);
            Host.Set(c, "m_Max", max);
            // The + and - buttons are children of the counter object and are named by the caller,
            // so commands can reach them as "MoreGold", "FewerItems" and so on.
            TextButton(more, go, "+", c.IncrementClicked);
            TextButton(less, go, "-", c.DecrementClicked);
            return c;
        }

        #endregion

        #region Prefabs

        static GameObject HeroFigurePrefab()
        {
            var go = Make("Hero", null);
            var man = go.AddComponent<UniversalMan>();
            Host.Set(man, "_nameText", Mesh(Make("Name", go), ""));
            Host.Set(man, "_figure", Icon(Make("Figure", go), Art("Hero")));
            return Host.MakeAsset(go);
        }

        static InventoryItem GoodsPrefab()
        {
            var popup = Make("ItemInfo", null);
            ((RectTransform)popup.transform).sizeDelta = new Vector2(120, 40);
            var p = popup.AddComponent<ItemInfoPopup>();
            Host.Set(p, "m_NameText", Label(Make("Name", popup), ""));
            Host.Set(p, "m_Value", Label(Make("Value", popup), ""));
            Host.MakeAsset(popup);

            var go = Make("Goods", null);
            ((RectTransform)go.transform).sizeDelta = new Vector2(40, 40);
            var image = Icon(go, null);
            go.AddComponent<GridElement>();
            var item = go.AddComponent<InventoryItem>();
            Host.Set(item, "m_IconImage", image);
            // Every goods copy refers to the same ItemInfo template, p.
            Host.Set(item, "m_Popup", p);
            Host.MakeAsset(go);
            return item;
        }

        static GameObject PopupPrefab()
        {
            var option = Make("Option", null);
            Label(option, "");
            // No click listener is added to the option template here.
            option.AddComponent<Button>();
            option.AddComponent<PopupDialogButton>();
            Host.MakeAsset(option);

            var go = Make("Popup", null);
            var d = go.AddComponent<PopupDialog>();
            Host.Set(d, "_text", Label(Make("Message", go), ""));
            Host.Set(d, "_image", Icon(Make("Picture", go), null));
            Make("Options", go).AddComponent<GridLayoutGroup>();
            Host.Set(d, "_dialogButtonPrefab", option);
            return Host.MakeAsset(go);
        }

        #endregion

        #region Helpers

        static GameObject Make(string name, GameObject parent)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                // Passing false keeps the object's local position, rotation and scale relative to
                // the new parent.
                go.transform.SetParent(parent.transform, false);
            }
            return go;
        }

        /// <summary>
        /// Every dialog root holds its title as a Text and stores the shared controller in
        /// m_Controller.
        /// </summary>
        static T Dialog<T>(string name, string title, GameObject parent, DialogController controller) where T : ViewBehaviour
        {
            var go = Make(name, parent);
            Label(go, title);
            var d = go.AddComponent<T>();
            Host.Set(d, "m_Controller", controller);
            return d;
        }

        static Sprite Art(string name)
        {
            // The sprite carries only a name, which show prints as "image <name>".
            return new Sprite { name = name };
        }

        static Text Label(GameObject go, string text)
        {
            var t = go.AddComponent<Text>();
            t.text = text;
            return t;
        }

        static TextMesh Mesh(GameObject go, string text)
        {
            var t = go.AddComponent<TextMesh>();
            t.text = text;
            return t;
        }

        static Image Icon(GameObject go, Sprite sprite)
        {
            var i = go.AddComponent<Image>();
            i.sprite = sprite;
            return i;
        }

        static Image IconButton(string name, GameObject parent, UnityAction click, Sprite sprite)
        {
            var go = Make(name, parent);
            go.AddComponent<Button>().onClick.AddListener(click);
            // Returns the Image rather than the Button, so callers that need the Button call
            // GetComponent<Button>() on it.
            return Icon(go, sprite);
        }

        static Button TextButton(string name, GameObject parent, string label, UnityAction click)
        {
            var go = Make(name, parent);
            // The label sits on the button's own object, so show prints the button and its label
            // on one line.
            Label(go, label);
            var b = go.AddComponent<Button>();
            b.onClick.AddListener(click);
            return b;
        }

        #endregion
    }
}
