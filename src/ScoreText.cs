/*
 * Show writes the number into the TextMesh and destroys the object one second later.
 */
using UnityEngine;

public class ScoreText : MonoBehaviour {
	public TextMesh textMesh;
	public Sprite[] numberSprites;

	void Start () {

	}
	
	public void Show(int number) {
		textMesh.text = number.ToString();
		Destroy(gameObject, 1.0f);
	}
}
