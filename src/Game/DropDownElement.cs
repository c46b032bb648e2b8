/*
 * A clickable list entry that shows a name and re-raises its button's click as an event carrying
 * itself, so a listener can read the chosen text through Value.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game
{
  public class DropdownElement : MonoBehaviour
  {
    [SerializeField]
    private Text m_Label;
    [SerializeField]
    private Button m_Button;

    public event System.Action<DropdownElement> OnClick;

    public string Value
    {
      get { return m_Label.text; }
    }

    /// <summary>
    /// The listener is attached only while enabled and removed on disable, so a disabled entry
    /// raises no clicks.
    /// </summary>
    void OnEnable()
    {
      m_Button.onClick.AddListener(OnClickHandler);
    }

    void OnDisable()
    {
      m_Button.onClick.RemoveListener(OnClickHandler);
    }

    public void Initialize(string elementName)
    {
      m_Label.text = elementName;
    }

    void OnClickHandler()
    {
      if (OnClick != null)
      {
        OnClick(this);
      }
    }
  }
}
