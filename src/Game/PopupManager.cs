/*
 * Shows popups one at a time. Each popup is built from text, an optional sprite and option
 * buttons, then parked inactive in a queue. The first queued popup appears after a 0.75 second
 * delay. Each button runs its action and then calls Dismiss, which destroys the front popup and
 * activates the next.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

namespace Game
{

    /// <summary>
    /// Pairs a button label with an optional action; with a null action the button only dismisses.
    /// </summary>
    public struct DialogOption
    {
        public string text;
        public Action action;

        public DialogOption(string text, Action action)
        {
            this.text = text;
            this.action = action;
        }
    }

    public class PopupDialog : ViewBehaviour
    {
        [SerializeField]
        private Text _text;

        [SerializeField]
        private GameObject _dialogButtonPrefab;

        [SerializeField]
        private Image _image;

        private GridLayoutGroup _layout;

        private Sprite _sprite;

        void Awake()
        {
            // Option buttons are parented under the first GridLayoutGroup found among the
            // children, which lays them out.
            _layout = GetComponentInChildren<GridLayoutGroup>();
        }

        public void SetMessage(string text, Sprite sprite)
        {
            _text.text = text;
            // Without a sprite the image is hidden and the text's left edge moves to 10; with a
            // sprite it moves to 140, which leaves room for the image.
            if (sprite == null)
            {
                _text.rectTransform.offsetMin = new Vector2(10, _text.rectTransform.offsetMin.y);
                _image.gameObject.SetActive(false);
            }
            else
            {
                _text.rectTransform.offsetMin = new Vector2(140, _text.rectTransform.offsetMin.y);
                _image.gameObject.SetActive(true);
                _image.sprite = sprite;
            }
        }

        public void CreateOptionButtons(DialogOption[] options)
        {
            for (int i = 0; i < options.Length; i++)
            {
                PopupDialogButton dialogButton = (Instantiate(_dialogButtonPrefab) as GameObject).GetComponent<PopupDialogButton>();
                dialogButton.transform.parent = _layout.transform;
                dialogButton.SetOption(options[i], this);
            }
        }
    }
}

public class PopupDialogButton : MonoBehaviour
{
    private Game.DialogOption _option;

    private Button _button;

    private Text _text;
        
    private Game.PopupDialog _dialog;

    void Awake()
    {
        _button = GetComponent<Button>();
        _text = GetComponentInChildren<Text>();
    }

    public void SetOption(Game.DialogOption option, Game.PopupDialog dialog)
    {
        _dialog = dialog;
        _option = option;
        _button.onClick.AddListener(OnClick);
        _text.text = option.text;
    }

    /// <summary>
    /// The action runs before Dismiss. A popup the action shows is therefore queued behind the
    /// current one, and it becomes visible with no delay as soon as Dismiss removes the current
    /// one.
    /// </summary>
    void OnClick()
    {
        if(_option.action != null)
        {
            _option.action();
        }
        PopupManager.Instance.Dismiss();
    }
}

public class PopupManager : SingletonBehaviour<PopupManager>
{
    [SerializeField]
    private GameObject _popupDialogPrefab;

    private Queue<Game.PopupDialog> _dialogs = new Queue<Game.PopupDialog>();

    public static void ShowDialog(string text, Sprite sprite, params Game.DialogOption[] options)
    {
        PopupManager.Instance.AddDialog(text, sprite, options);
    }

    public static void ShowDialog(string text, params Game.DialogOption[] options)
    {
        PopupManager.Instance.AddDialog(text, null, options);
    }

    private void AddDialog(string text, Sprite sprite, params Game.DialogOption[] options)
    {
        // A popup with no options gets a single Ok button with no action.
        if (options.Length == 0)
        {
            options = new Game.DialogOption[]{
                new Game.DialogOption("Ok", null)
            };
        }

        Game.PopupDialog dialog = (Instantiate(PopupManager.Instance._popupDialogPrefab) as GameObject).GetComponent<Game.PopupDialog>();
        dialog.transform.parent = PopupManager.Instance.transform;
        dialog.transform.localPosition = Vector3.zero;
        dialog.SetMessage(text, sprite);
        dialog.CreateOptionButtons(options);

        // Stays inactive until it reaches the front of the queue.
        dialog.gameObject.SetActive(false);

        // The delay routine starts only when the queue was empty. It peeks after the wait, by
        // which time this popup is enqueued. Popups added while one is queued wait for Dismiss.
        if (_dialogs.Count == 0)
        {
            StartCoroutine(this.ShowFirstDialogRoutine());
        }
        _dialogs.Enqueue(dialog);
    }

    private IEnumerator ShowFirstDialogRoutine()
    {
        yield return new WaitForSeconds(0.75f);
        _dialogs.Peek().gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        Destroy(_dialogs.Dequeue().gameObject);

        if (_dialogs.Count > 0)
        {
            _dialogs.Peek().gameObject.SetActive(true);
        }
    }
}
