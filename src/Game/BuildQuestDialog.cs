/*
 * Lets the player put together a quest for the active hero from a quest type, a zone, an enemy, an
 * item to collect or deliver, and a reward. The selection dialogs opened through Controller send
 * each choice back through this class's properties. Every setter refreshes its icon and ends in
 * CheckSubmission, which builds a trial quest to test whether the active hero would accept it.
 * Show clones the quest giver's inventory into a working copy that both the reward dialog and the
 * delivery picker draw from. StartQuest issues the quest and resets every selection.
 */
namespace Game
{
    #region Using Statements

    using UnityEngine;
    using UnityEngine.UI;

    #endregion


    /// <summary>
    /// Dialog with which player can define a quest for an hero.
    /// </summary>
    public class BuildQuestDialog : ViewBehaviour
    {
        #region Fields

        [SerializeField]
        private Image m_TypeIcon;

        [SerializeField]
        private Image m_ZoneIcon;

        [SerializeField]
        private Image m_EnemyIcon;

        [SerializeField]
        private Image m_CollectableIcon;

        [SerializeField]
        private Image m_RewardIcon;

        [SerializeField]
        private Image m_DeliverIcon;

        [SerializeField]
        private Button m_EnemyButton;

        /// <summary>
        /// Only the panel for the current quest type is active, and SetQuestType switches all
        /// three.
        /// </summary>
        [SerializeField]
        private GameObject m_SlayDetails;

        [SerializeField]
        private GameObject m_CollectDetails;
        
        [SerializeField]
        private GameObject m_DeliverDetails;

        /// <summary>
        /// Placeholder for any selection that is unset and for an empty reward.
        /// </summary>
        [SerializeField]
        private Sprite m_HiddenSprite;

        /// <summary>
        /// Shown for a chosen zone that is neither discovered nor the home tile.
        /// </summary>
        [SerializeField]
        private Sprite m_ExploreSprite;

        [SerializeField]
        private Sprite m_RewardSprite;

        /// <summary>
        /// Hidden for Collect quests, the one type built without a zone.
        /// </summary>
        [SerializeField]
        private GameObject m_ZoneContainer;

        [SerializeField]
        private GameObject m_WaitingContainer;

        [SerializeField]
        private GameObject m_ConstructionContainer;

        /// <summary>
        /// Shown only while CheckSubmission finds every field the current type needs plus a
        /// non-empty reward.
        /// </summary>
        [SerializeField]
        private GameObject m_IssueQuestContainer;

        [SerializeField]
        private Text m_IssueQuestLabel;

        [SerializeField]
        private Button m_RewardButton;
        #endregion

        /// <summary>
        /// Its current value is passed to SlayQuest along with the chosen enemy.
        /// </summary>
        [SerializeField]
        private IntegerCounter m_EnemyCounter;

        /// <summary>
        /// Its current value is passed to CollectQuest along with the collectable item.
        /// </summary>
        [SerializeField]
        private IntegerCounter m_CollectCounter;

        #region Private Variables
        private GameState _previousState;

        private QuestType _questType;
        private Zone _zone;
        private Enemy _enemy;
        /// <summary>
        /// Working copy set in Show. The reward dialog moves items and gold between it and _reward,
        /// and the chosen delivery item is taken out of it while selected.
        /// </summary>
        private Inventory _playerInventory;
        /// <summary>
        /// Created in Awake and replaced with a new inventory on each Show and after a quest is
        /// issued, so the issued quest keeps its own reward instance.
        /// </summary>
        private Inventory _reward;
        private Item _collectableItem;
        private Item _deliverItem;
        #endregion

        #region Properties

        /// <summary>
        /// Each property setter ignores a value equal to the current one. The Set methods it calls
        /// run unconditionally, and Show and StartQuest call those directly.
        /// </summary>
        public QuestType QuestType
        {
            get
            {
                return _questType;
            }
            set
            {
                if (this._questType == value)
                {
                    return;
                }

                SetQuestType(value);
            }

        }

        public Zone Zone
        {
            get
            {
                return this._zone;
            }
            set
            {
                if (this._zone == value)
                {
                    return;
                }

                SetZone(value);
            }
        }

        public Enemy Enemy
        {
            get
            {
                return this._enemy;
            }
            set
            {
                if (this._enemy == value)
                {
                    return;
                }

                SetEnemy(value);
            }
        }

        /// <summary>
        /// Read-only. Show and StartQuest both replace the instance, so a reference held across
        /// those calls points to the old reward.
        /// </summary>
        public Inventory Reward
        {
            get
            {
                return this._reward;
            }
        }

        public Item CollectableItem
        {
            get
            {
                return this._collectableItem;
            }
            set
            {
                if (this._collectableItem == value)
                {
                    return;
                }

                SetCollectableItem(value);
            }
        }

        public Item DeliverItem
        {
            get
            {
                return this._deliverItem;
            }
            set
            {
                if (this._deliverItem == value)
                {
                    return;
                }

                // Routed through SetDeliverItem so the previous item returns to the working
                // inventory before the new one leaves it.
                SetDeliverItem(value);
            }
        }

        #endregion

        #region Unity Methods

        private void Awake()
        {
            // Ensures _reward is set as soon as the component wakes; Show replaces it again.
            this._reward = new Inventory();
        }

        #endregion

        #region Public Methods

        public override void Show()
        {
            // Cloned on every Show, so reward and delivery choices made on an earlier opening are
            // not carried into this one: the old delivery item goes back to the old copy before
            // the clone, and the reward starts empty.
            DeliverItem = null;
            this._reward = new Inventory();
            this._playerInventory = QuestGiver.Instance.Inventory.CloneInventory();
            // None falls to the default case, so every detail panel and the issue container are
            // hidden. A zone, enemy or collectable item from an earlier opening stays selected,
            // except an undiscovered zone, which SetQuestType drops.
            SetQuestType(QuestType.None);
            // Puts the hidden sprite on the reward icon for the new empty reward and reruns the
            // submission check.
            CheckReward();
            base.Show();
        }

        public void OnQuestTypeClicked()
        {
            // The chosen type comes back through the QuestType property; the task dialog makes
            // buttons for types outside the available list non-interactable.
            Controller.SelectTask.Show(GameManager.Instance.AvailableQuestTypes);
        }

        public void OnZoneClicked()
        {
            Controller.SelectZone.Show(ZoneManager.Instance.ZoneMap);
        }

        public void OnEnemyTypeClicked()
        {
            // Needs a zone: SetZone enables the enemy button only when the zone has at least one
            // enemy group.
            Controller.SelectEnemyType.Show(this._zone.EnemyGroups);
        }

        public void OnItemTypeClicked()
        {
            // The false flag makes the pick the collectable item; the list is every known drop
            // item, not what the player owns.
            Controller.SelectItemType.Show(GameManager.Instance.KnownDropItems, false);
        }

        public void OnDeliveryItemClicked()
        {
            // The true flag makes the pick the delivery item; the list comes from the working
            // inventory, which no longer holds a delivery item that is already chosen.
            Controller.SelectItemType.Show(_playerInventory.ItemsList, true);
        }

        public void OnRewardClicked()
        {
            // The reward is edited in place inside _reward, and the submission check runs when
            // that dialog's Accept calls CheckReward.
            Controller.SelectReward.Initialize(_playerInventory, _reward);
            Controller.SelectReward.Show();
        }

        public void SetQuestType(QuestType type)
        {
            this._questType = type;
            // Controller.QuestData is looked up by the type, including None, which Show and
            // StartQuest pass here.
            m_TypeIcon.sprite = Controller.QuestData[type].IconSprite;
            m_SlayDetails.gameObject.SetActive(type == QuestType.Slay);
            m_CollectDetails.gameObject.SetActive(type == QuestType.Collect);
            m_DeliverDetails.gameObject.SetActive(type == QuestType.Deliver);
            // Collect quests need no zone, so the zone row is hidden, but the selected zone is
            // kept.
            m_ZoneContainer.gameObject.SetActive(type != QuestType.Collect);
            // Any type change gives a chosen delivery item back to the working inventory and
            // clears it.
            DeliverItem = null;
            // Only Explore may target an undiscovered zone. For example, if an undiscovered zone
            // was picked for Explore, switching to Slay clears the zone, which also disables the
            // enemy button.
            if (QuestType != QuestType.Explore && _zone != null && !_zone.Discovered)
            {
                SetZone(null);
            }
            
            CheckSubmission();
        }

        public void SetZone(Zone zone)
        {
            this._zone = zone;

            // Clearing the zone returns before CheckSubmission, and the chosen enemy is kept.
            // SetQuestType runs the check right after this call, and in StartQuest the setters
            // that follow run it.
            if (this._zone == null)
            {
                m_ZoneIcon.sprite = m_HiddenSprite;
                m_EnemyButton.interactable = false;
                return;
            }

            // The enemy button is usable only when this zone has enemy groups to pick from.
            m_EnemyButton.interactable = _zone.EnemyGroups.Count > 0;
            // An enemy chosen for another zone is dropped when this zone has none of it alive.
            if (_enemy != null && !_zone.HasLivingEnemy(_enemy))
            {
                SetEnemy(null);
            }
            // A discovered zone or the home tile shows its map icon; any other zone shows the
            // explore sprite.
            m_ZoneIcon.sprite = _zone.Discovered || _zone.IsHomeTile ? _zone.MapIcon : m_ExploreSprite;
            CheckSubmission();
        }

        public void SetEnemy(Enemy enemy)
        {
            this._enemy = enemy;
            m_EnemyIcon.sprite = this._enemy == null ? m_HiddenSprite : _enemy.SelectionIcon;
            CheckSubmission();
        }

        private void SetCollectableItem(Item collectableItem)
        {
            this._collectableItem = collectableItem;
            m_CollectableIcon.sprite = this._collectableItem == null ? m_HiddenSprite : _collectableItem.IconSprite;
            CheckSubmission();
        }

        private void SetDeliverItem(Item deliverItem)
        {
            // Order matters: the old item goes back before the new one is removed. For example,
            // changing from item A to item B adds A to the working inventory and removes B, while
            // setting null only returns A.
            if (this._deliverItem != null)
            {
                this._playerInventory.AddItem(this._deliverItem);
            }

            this._deliverItem = deliverItem;
            
            if (this._deliverItem != null)
            {
                this._playerInventory.RemoveItem(this._deliverItem);
            }

            m_DeliverIcon.sprite = this._deliverItem == null ? m_HiddenSprite : _deliverItem.IconSprite;
            CheckSubmission();
        }

        /// <summary>
        /// Each quest type needs its own required fields plus a non-empty reward. When these are
        /// missing, the issue container is hidden.
        /// </summary>
        private void CheckSubmission()
        {
            // Hidden first, so None and any type whose checks fail leave it hidden.
            m_IssueQuestContainer.gameObject.SetActive(false);
            switch (_questType)
            {
                case QuestType.Explore:
                    if (_zone != null && _reward != null && !_reward.IsEmpty)
                    {
                        m_IssueQuestContainer.gameObject.SetActive(true);
                        // The trial quest takes the same arguments StartQuest uses, so the label
                        // tells the player whether StartQuest would issue it.
                        var quest = new ExploreQuest(_zone, _reward, 50);
                        if (quest.QuestIsAccepted(HeroManager.Instance.ActiveHero))
                        {
                            // The container is shown either way; only the label says whether the
                            // active hero accepts the quest.
                            m_IssueQuestLabel.text = "ISSUE QUEST!";
                            m_RewardButton.interactable = true;
                        }
                        else
                        {
                            m_IssueQuestLabel.text = "INSUFFICIENT REWARD";
                            m_RewardButton.interactable = false;
                        }
                    }
                    break;
                case QuestType.Slay:
                    if (_zone != null && _enemy != null && _reward != null && !_reward.IsEmpty)
                    {
                        m_IssueQuestContainer.gameObject.SetActive(true);
                        // Slay also needs an enemy, and the count is the enemy counter's current
                        // value.
                        var quest = new SlayQuest(_zone, _reward, _enemy, m_EnemyCounter.Value, 50);
                        if (quest.QuestIsAccepted(HeroManager.Instance.ActiveHero))
                        {
                            m_IssueQuestLabel.text = "ISSUE QUEST!";
                            m_RewardButton.interactable = true;
                        }
                        else
                        {
                            m_IssueQuestLabel.text = "INSUFFICIENT REWARD";
                            m_RewardButton.interactable = false;
                        }
                    }
                    break;
                case QuestType.Collect:
                    // Collect needs no zone, only an item and a reward.
                    if (_collectableItem != null && _reward != null && !_reward.IsEmpty)
                    {
                        m_IssueQuestContainer.gameObject.SetActive(true);
                        var quest = new CollectQuest(_reward, _collectableItem, m_CollectCounter.Value, 50);
                        if (quest.QuestIsAccepted(HeroManager.Instance.ActiveHero))
                        {
                            m_IssueQuestLabel.text = "ISSUE QUEST!";
                            m_RewardButton.interactable = true;
                        }
                        else
                        {
                            m_IssueQuestLabel.text = "INSUFFICIENT REWARD";
                            m_RewardButton.interactable = false;
                        }
                    }
                    break;
                case QuestType.Deliver:
                    // Deliver needs a zone and a chosen delivery item.
                    if (_zone != null && _deliverItem != null && _reward != null && !_reward.IsEmpty)
                    {
                        m_IssueQuestContainer.gameObject.SetActive(true);
                        var quest = new DeliverQuest(_zone, _reward, _deliverItem, 150);
                        if (quest.QuestIsAccepted(HeroManager.Instance.ActiveHero))
                        {
                            m_IssueQuestLabel.text = "ISSUE QUEST!";
                            m_RewardButton.interactable = true;
                        }
                        else
                        {
                            m_IssueQuestLabel.text = "INSUFFICIENT REWARD";
                            m_RewardButton.interactable = false;
                        }
                    }
                    break;
                default:
                    m_IssueQuestContainer.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the quest from the current selections and issues it only if the active hero
        /// accepts it. Otherwise nothing changes and every selection stays.
        /// </summary>
        public void StartQuest()
        {
            Quest quest = null;
            switch (this.QuestType)
            {
                case QuestType.Explore:
                    quest = new ExploreQuest(_zone, _reward, 50);
                    break;
                case QuestType.Collect:
                    quest = new CollectQuest(_reward, _collectableItem, m_CollectCounter.Value, 50);
                    break;
                case QuestType.Slay:
                    quest = new SlayQuest(_zone, _reward, _enemy, m_EnemyCounter.Value, 50);
                    break;
                case QuestType.Deliver:
                    quest = new DeliverQuest(_zone, _reward, _deliverItem, 150);
                    break;
            }

            if (quest.QuestIsAccepted(HeroManager.Instance.ActiveHero))
            {
                QuestManager.Instance.IssueQuest(quest, HeroManager.Instance.ActiveHero);
                _reward = new Inventory();
                // The hero has taken the delivery item, so it does not go back to the working
                // inventory.
                this._deliverItem = null;
                // Resetting to None also hides the detail panels and the issue container.
                SetQuestType(QuestType.None);
                SetZone(null);
                SetEnemy(null);
                SetCollectableItem(null);
                // The delivery item is already null here, so this only hides its icon.
                SetDeliverItem(null);
                // The reward icon returns to the hidden sprite, since the new reward is empty.
                CheckReward();
            }
        }

        /// <summary>
        /// Called by SelectRewardDialog.Accept after the reward is edited. It ends in
        /// CheckSubmission, so the issue label reflects the new reward.
        /// </summary>
        public void CheckReward()
        {
            if (_reward == null || _reward.IsEmpty)
            {
                m_RewardIcon.sprite = m_HiddenSprite;
            }
            else
            {
                m_RewardIcon.sprite = m_RewardSprite;
            }
            CheckSubmission();
        }
        #endregion
    }
}
