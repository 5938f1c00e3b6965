/// <summary>
/// デバックで使用するデータの定数
/// </summary>
public static class DebugDataBase
{
    /// <summary>
    /// 着せ替えパーツのカテゴリー名
    /// </summary>
    public static string[] DressPartsCategoryName { get { return _dressPartsCategoryName; } }
    /// <summary>
    /// ボディパーツのカテゴリー名
    /// </summary>
    public static string[] BodyPartsCategoryName { get { return _bodyPartsCategoryName; } }

    /// <summary>
    /// 着せ替えパーツのカテゴリ名
    /// </summary>
    static string[] _dressPartsCategoryName =
        {
            "メイド服セット", "コスチュームセット", "ヘッドドレス", "帽子",
            "トップス", "ボトムス", "ワンピース", "水着",
            "靴下", "靴", "前髪アクセ", "メガネ",
            "アイマスク", "鼻", "耳", "手袋",
            "ネックレス", "チョーカー", "リボン", "腕",
            "へそ", "足首", "しっぽ", "背中",
        };
    /// <summary>
    /// ボディパーツのカテゴリ名
    /// </summary>
    static string[] _bodyPartsCategoryName =
        {
            "前髪","後髪","横髪","エクステ髪",
            "アホ毛","眉毛","目","目ハイライト",
            "ほくろ","タトゥー","爪","唇",
            "歯","ボディ","フェイス",
        };


}
