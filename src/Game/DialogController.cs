namespace Game
{
    #region Using Statements

    using System.Collections.Generic;
    using UnityEngine;

    #endregion

    /// <summary>
    /// Holds the UI scene's dialogs and opens them as the game state changes: the build-quest
    /// dialog while a hero demands a quest, the trading dialog during a trader's visit.
    /// </summary>
    public class DialogController : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private BuildQuestDialog m_BuildQuest;

        [SerializeField]
        private SelectTaskDialog m_SelectTask;

        [SerializeField]
        private SelectZoneDialog m_SelectZone;

        [SerializeField]
        private SelectEnemyTypeDialog m_SelectEnemyType;

        [SerializeField]
        private SelectItemTypeDialog m_SelectItemType;

        [SerializeField]
        private SelectRewardDialog m_SelectReward;

        [SerializeField]
        private TradingDialog m_Trading;

        [SerializeField]
        private QuestData[] m_QuestData;

        #endregion

        #region Private Variables

        private Dictionary<QuestType, QuestData> _questData;

        /// <summary>
        /// The state seen on the previous Update, so dialogs open and close only on a change.
        /// </summary>
        private GameState _previousState;

        #endregion

        #region Properties

        public BuildQuestDialog BuildQuest
        {
            get { return this.m_BuildQuest; }
        }

        public SelectTaskDialog SelectTask
        {
            get { return this.m_SelectTask; }
        }

        public SelectZoneDialog SelectZone
        {
            get { return this.m_SelectZone; }
        }

        public SelectEnemyTypeDialog SelectEnemyType
        {
            get { return this.m_SelectEnemyType; }
        }

        public SelectItemTypeDialog SelectItemType
        {
            get { return this.m_SelectItemType; }
        }

        public SelectRewardDialog SelectReward
        {
            get { return this.m_SelectReward; }
        }

        public TradingDialog Trading
        {
            get { return this.m_Trading; }
        }

        /// <summary>
        /// Each quest type's data, by its Type.
        /// </summary>
        public Dictionary<QuestType, QuestData> QuestData
        {
            get { return this._questData; }
        }

        #endregion

        #region Unity Methods

        private void Awake()
        {
            this._questData = new Dictionary<QuestType, QuestData>();
            for (int i = 0; i < m_QuestData.Length; i++)
            {
                this._questData[m_QuestData[i].Type] = m_QuestData[i];
            }
        }

        /// <summary>
        /// The dialogs are active in the scene so that each one's Awake runs at load; they start
        /// hidden.
        /// </summary>
        private void Start()
        {
            HideBuildQuest();
            m_Trading.Hide();
        }

        private void Update()
        {
            GameState state = GameManager.State;
            if (state == _previousState)
            {
                return;
            }

            if (_previousState == GameState.QuestConstrution)
            {
                HideBuildQuest();
            }

            if (state == GameState.QuestConstrution)
            {
                m_BuildQuest.Show();
            }
            else if (state == GameState.TradeVisit)
            {
                // The dialog's Accept completes the trade, which ends the visit and hides it.
                m_Trading.Show(QuestGiver.Instance.Inventory, GameManager.Instance.Trader);
            }

            _previousState = state;
        }

        #endregion

        #region Private Methods

        private void HideBuildQuest()
        {
            m_BuildQuest.Hide();
            m_SelectTask.Hide();
            m_SelectZone.Hide();
            m_SelectEnemyType.Hide();
            m_SelectItemType.Hide();
            m_SelectReward.Hide();
        }

        #endregion
    }
}
