using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The figure that stands for a hero at home: the hero's name on its label, the hero's colour on its
/// body.
/// </summary>
public class UniversalMan : MonoBehaviour {
	[SerializeField] private TextMesh _nameText;
	[SerializeField] private Image _figure;

	public void SetHero(Hero hero) {
		_nameText.text = hero.Name;
		_figure.color = hero.Colour;
	}

	public void Appear() {
		gameObject.SetActive(true);
	}

	public void Dissapear() {
		Destroy(gameObject);
	}
}
