/*
 * Singleton HUD that writes score and gold strings to every TextMesh found at Awake on or under
 * the two assigned text objects, so TextMeshes added later are not updated.
 */
using UnityEngine;

public class HUD : SingletonBehaviour<HUD>
{
  [SerializeField]
  private TextMesh _scoreText;
  [SerializeField]
  private TextMesh _goldText;

  private TextMesh[] _scoreTexts;
  private TextMesh[] _goldTexts;

  void Awake()
  {
    _scoreTexts = _scoreText.GetComponentsInChildren<TextMesh>();
    _goldTexts = _goldText.GetComponentsInChildren<TextMesh>();
  }

  public void SetScoreText(string text)
  {
    for (int i = 0; i < _scoreTexts.Length; i++)
    {
      _scoreTexts[i].text = text;
    }
  }

  public void SetGoldText(string text)
  {
    for (int i = 0; i < _goldTexts.Length; i++)
    {
      _goldTexts[i].text = text;
    }
  }

}
