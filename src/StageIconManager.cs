/*
 * Clones the template icon total times into a grid under the template's parent, xTotal per row,
 * spanX apart rightward and spanY downward. It names each clone StageNNN, gives it a 1-based
 * stageIndex, runs its Init, and finally hides the template.
 */
using UnityEngine;

public class StageIconManager : MonoBehaviour {

	public StageIcon iconBase;

	public float spanX;
	public float spanY;
	public int xTotal;
	public int total;

	private void Start ()
	{
		CreateStageIcon ();
	}
	
	private void Update ()
	{
	}

	private void CreateStageIcon ()
	{
		int x = 0;
		int y = 0;
		for (int i = 0; i < total; i++) {
			GameObject obj = Instantiate (iconBase.gameObject) as GameObject;
			obj.transform.parent = iconBase.transform.parent;
			obj.transform.localPosition = new Vector3 (iconBase.transform.localPosition.x + x * spanX, iconBase.transform.localPosition.y - y * spanY, iconBase.transform.localPosition.z);
			obj.transform.localScale = iconBase.transform.localScale;
			obj.name = "Stage" + (i + 1).ToString ("000");

			StageIcon icon = obj.GetComponent<StageIcon> ();
			icon.stageIndex = i+1;
			icon.Init ();

			x++;
			// Wraps to a new row, e.g. with xTotal 5, i = 7 sits at column 2, row 1.
			if (x >= xTotal) {
				x = 0;
				y++;
			}
		}

		iconBase.gameObject.SetActive (false);
	}
	
}
