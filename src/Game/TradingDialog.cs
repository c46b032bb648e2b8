namespace Game
{
    #region Using Statements
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    #endregion

    /// <summary>
    /// Dialog which allows player to trade with a trader.
    /// </summary>
    public class TradingDialog : ViewBehaviour
    {
        #region Fields

        [SerializeField]
        private InventoryTransfer m_Transfer;

        [SerializeField]
        private GoldShifter m_GoldShifter;

        private Inventory _playerInventory;
        private Inventory _traderInventory;
        private List<Item> _traderItems;
        private Trader _trader;
        #endregion

        #region Public Methods

        public void Show(Inventory playerInventory, Trader shopTrader)
        {
            _trader = shopTrader;
            _traderInventory = shopTrader.Inventory;
            _playerInventory = playerInventory;
            // Snapshot of the trader's items when trading starts. Items in it are priced by the
            // trader, all others by their own Value.
            _traderItems = new List<Item>(_traderInventory.ItemsList);

            m_Transfer.Initialize(playerInventory, _traderInventory, Validator);
            m_GoldShifter.Initialize(playerInventory, _traderInventory, true);
            Show();
        }

        public void Accept()
        {
            _trader.CompleteTrade();
            Hide();
        }

        public override void Show()
        {
            base.Show();
            // Subscribed on Show and removed on Hide, so transfers only adjust gold while the
            // dialog is open.
            m_Transfer.OnTransfer += OnTransferHandler;
        }

        public override void Hide()
        {
            base.Hide();
            m_Transfer.OnTransfer -= OnTransferHandler;
        }

        public void Clear()
        {
            m_Transfer.Clear();
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Delta is the gold moving from the player to the trader, and the inventory is the one the
        /// item leaves. Moving an item into the player's inventory raises it by the item's value,
        /// and moving one out lowers it.
        /// </summary>
        private void OnTransferHandler(Inventory inventory, Item item)
        {
            if (inventory == _playerInventory)
            {
                m_GoldShifter.Delta -= GetItemValue(item);
            }
            else
            {
                m_GoldShifter.Delta += GetItemValue(item);
            }
        }

        /// <summary>
        /// Rejects a transfer when the side that pays for the item cannot. The inventory is the one
        /// the item leaves, and the gold shifted so far is already in both balances. For example,
        /// with a trader holding 10 gold, an item worth 15 out of the player inventory is refused.
        /// </summary>
        public bool Validator(Inventory inventory, Item item)
        {
            if (inventory == _playerInventory)
            {
                if (_traderInventory.Gold - GetItemValue(item) < 0)
                {
                    return false;
                }
            }
            else
            {
                if (_playerInventory.Gold - GetItemValue(item) < 0)
                {
                    return false;
                }
            }
            return true;
        }

        public int GetItemValue(Item item)
        {
            if (_traderItems.Contains(item))
            {
                return _trader.GetPrice(item);
            }
            else
            {
                return item.Value;
            }
        }
        #endregion

    }
}
