/*
 * Binds its transfer and gold controls to the quest builder's working inventory and reward
 * inventory, and on Accept makes the builder recheck the reward.
 */
namespace Game
{
    #region Using Statements

    using UnityEngine;

    #endregion

    /// <summary>
    /// Dialog which allows player to define a quest reward.
    /// </summary>

    public class SelectRewardDialog : ViewBehaviour
    {
        #region Fields
        [SerializeField]
        private InventoryTransfer m_Transfer;

        [SerializeField]
        private GoldShifter m_GoldShifter;
        #endregion

        #region Public Methods

        public void Initialize(Inventory playerInventory, Inventory rewardInventory)
        {
            // No validator is passed here, unlike TradingDialog, which passes its Validator in
            // this position.
            m_Transfer.Initialize(playerInventory, rewardInventory, null);
            m_GoldShifter.Initialize(playerInventory, rewardInventory, false);
        }

        public void Accept()
        {
            Controller.BuildQuest.CheckReward();
            Hide();
        }

        public void Clear()
        {
            m_Transfer.Clear();
        }
        #endregion
    }
}
