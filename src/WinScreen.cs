/*
 * Copies the static main and score texts onto its two UI labels on wake; the statics must be set
 * before this object wakes, or the defaults show.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinScreen : MonoBehaviour {
    static public string mainText = "YOU WIN!";
    static public string scoreText = "RETIREMENT GOLD: -1";

    [SerializeField] private Text _mainText;
    [SerializeField] private Text _scoreText;

    private void Awake() {
        _mainText.text = mainText;
        _scoreText.text = scoreText;
    }
}
