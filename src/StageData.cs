/// <summary>
/// The chosen stage and the layout of every stage.
/// </summary>
public class StageData {

	// 選んだステージ（1から）。-1 はクラシック
	public static int stageNumber = -1;

	/// <summary>
	/// One string a stage, 9 x 9 read row by row from the top row: a digit is a plate's life,
	/// 'a' to 'c' a clear block of colour 0 to 2, '*' a hidden cell, '.' a plain cell.
	/// </summary>
	public static string[] plateData = {
		// Stage 1
		"........." +
		"........." +
		"........." +
		"........." +
		"...111..." +
		"........." +
		"........." +
		"........." +
		".........",
		// Stage 2
		"........." +
		"........." +
		"........." +
		"........." +
		"..1.2.1.." +
		"........." +
		"........." +
		"....a...." +
		".........",
		// Stage 3
		"**.....**" +
		"........." +
		"........." +
		"...2.2..." +
		"........." +
		"...1.1..." +
		".......b." +
		"........." +
		".........",
	};
}
