using UnityEngine;
using UnityEngine.UI;

namespace Game
{
  /// <summary>
  /// Ties a counter to the gold of two inventories and mirrors each change into them incrementally.
  /// </summary>
  public class GoldShifter : MonoBehaviour
  {
    [SerializeField]
    private string m_OtherName;
    [SerializeField]
    private Text m_OtherNameText;
    [SerializeField]
    private Text m_PlayerValueText;
    [SerializeField]
    private Text m_OtherValueText;
    [SerializeField]
    private IntegerCounter m_Counter;

    private Inventory _inventoryPlayer;
    private Inventory _inventoryOther;
    private int _previousDelta;
    private bool _isShop;

    public int Delta
    {
      get { return m_Counter.Value; }
      set { m_Counter.Value = value; }
    }

    public void Initialize(Inventory inventoryPlayer, Inventory inventoryOther, bool isShop = false)
    {
      _inventoryPlayer = inventoryPlayer;
      _inventoryOther = inventoryOther;
      _isShop = isShop;
      m_PlayerValueText.text = _inventoryPlayer.Gold.ToString();
      m_OtherValueText.text = _inventoryOther.Gold.ToString();
      if (isShop)
      {
        // A shop allows a negative delta so gold can flow either way; a reward starts at the other
        // side's gold and cannot go below zero.
        m_Counter.Initialize(int.MinValue, int.MaxValue, 0);
      }
      else
      {
        m_Counter.Initialize(0, int.MaxValue, inventoryOther.Gold);
      }
      // Starts from the counter's value (the other side's gold for a reward), because each change
      // applies only the difference from this value.
      _previousDelta = m_Counter.Value;
    }

    void OnEnable()
    {
      m_OtherNameText.text = m_OtherName;
      m_Counter.ValueChanged += CounterOnValueChanged;
    }

    void OnDisable()
    {
      m_Counter.ValueChanged -= CounterOnValueChanged;
    }

    /// <summary>
    /// Applies only the step since the last value, e.g. moving 5 to 8 adds 3, so repeated events
    /// never double count.
    /// </summary>
    void CounterOnValueChanged(IntegerCounter integerCounter)
    {
      if (_isShop)
      {
        _inventoryOther.AddGold(integerCounter.Value - _previousDelta);
        // In a shop the player pays exactly what the other side gains; for a reward only the other
        // side changes.
        _inventoryPlayer.RemoveGold(integerCounter.Value - _previousDelta);
      }
      else
      {
        _inventoryOther.AddGold(integerCounter.Value - _previousDelta);
      }

      _previousDelta = integerCounter.Value;

      m_PlayerValueText.text = _inventoryPlayer.Gold.ToString();
      m_OtherValueText.text = _inventoryOther.Gold.ToString();
    }
  }
}
