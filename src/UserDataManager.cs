using System.Globalization;

/// <summary>
/// Values about the user's device.
/// </summary>
public static class UserDataManager {

	// 国コード（"JP" など）。この端末のカルチャ設定の地域
	public static string GetCountry () {
		CultureInfo culture = CultureInfo.CurrentCulture;
		// "ja" のような地域のないカルチャは既定の地域を使う
		if (culture.IsNeutralCulture) {
			culture = CultureInfo.CreateSpecificCulture (culture.Name);
		}
		// Invariant カルチャには地域がないので固定値
		if (string.IsNullOrEmpty (culture.Name)) {
			return Test.COUNTRY;
		}
		return new RegionInfo (culture.Name).TwoLetterISORegionName;
	}
}
