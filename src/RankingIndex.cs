/*
 * Inspector slots for one ranking row's text fields and flag sprite.
 */
using UnityEngine;

public class RankingIndex : MonoBehaviour {

	public TextMesh name;
	public TextMesh point;
	public TextMesh number;
	public TextMesh date;
	public TextMesh country;
	public UISprite flag;

}
