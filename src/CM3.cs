using System.Collections.Generic;

/// <summary>
/// Fixed tables of the character system.
/// </summary>
public static class CM3
{
	/// <summary>
	/// The "remove" menu of each part: setting it takes the part off. Parts missing here cannot
	/// be taken off (body, head, colours, sets and folders).
	/// </summary>
	public static readonly Dictionary<MPN, string> dicDelItem = new Dictionary<MPN, string>()
	{
		{ MPN.hairf, "_i_hairf_del.menu" },
		{ MPN.hairr, "_i_hairr_del.menu" },
		{ MPN.hairt, "_i_hairt_del.menu" },
		{ MPN.hairs, "_i_hairs_del.menu" },
		{ MPN.wear, "_i_wear_del.menu" },
		{ MPN.skirt, "_i_skirt_del.menu" },
		{ MPN.mizugi, "_i_mizugi_del.menu" },
		{ MPN.bra, "_i_bra_del.menu" },
		{ MPN.panz, "_i_panz_del.menu" },
		{ MPN.stkg, "_i_stkg_del.menu" },
		{ MPN.shoes, "_i_shoes_del.menu" },
		{ MPN.headset, "_i_headset_del.menu" },
		{ MPN.glove, "_i_glove_del.menu" },
		{ MPN.acchead, "_i_acchead_del.menu" },
		{ MPN.hairaho, "_i_hairaho_del.menu" },
		{ MPN.accha, "_i_accha_del.menu" },
		{ MPN.acchana, "_i_acchana_del.menu" },
		{ MPN.acckamisub, "_i_acckamisub_del.menu" },
		{ MPN.acckami, "_i_acckami_del.menu" },
		{ MPN.accmimi, "_i_accmimi_del.menu" },
		{ MPN.accnip, "_i_accnip_del.menu" },
		{ MPN.acckubi, "_i_acckubi_del.menu" },
		{ MPN.acckubiwa, "_i_acckubiwa_del.menu" },
		{ MPN.accheso, "_i_accheso_del.menu" },
		{ MPN.accude, "_i_accude_del.menu" },
		{ MPN.accashi, "_i_accashi_del.menu" },
		{ MPN.accsenaka, "_i_accsenaka_del.menu" },
		{ MPN.accshippo, "_i_accshippo_del.menu" },
		{ MPN.accanl, "_i_accanl_del.menu" },
		{ MPN.accvag, "_i_accvag_del.menu" },
		{ MPN.megane, "_i_megane_del.menu" },
		{ MPN.accxxx, "_i_accxxx_del.menu" },
		{ MPN.handitem, "_i_handitem_del.menu" },
		{ MPN.acchat, "_i_acchat_del.menu" },
		{ MPN.acctatoo, "_i_acctatoo_del.menu" },
		{ MPN.accnail, "_i_accnail_del.menu" },
		{ MPN.underhair, "_i_underhair_del.menu" },
		{ MPN.hokuro, "_i_hokuro_del.menu" },
		{ MPN.eye_hi, "_i_eye_hi_del.menu" },
		{ MPN.moza, "_i_moza_del.menu" },
		{ MPN.onepiece, "_i_onepiece_del.menu" },
		{ MPN.kousoku_upper, "_i_kousoku_upper_del.menu" },
		{ MPN.kousoku_lower, "_i_kousoku_lower_del.menu" },
		{ MPN.seieki_naka, "_i_seieki_naka_del.menu" },
		{ MPN.seieki_hara, "_i_seieki_hara_del.menu" },
		{ MPN.seieki_face, "_i_seieki_face_del.menu" },
		{ MPN.seieki_mune, "_i_seieki_mune_del.menu" },
		{ MPN.seieki_hip, "_i_seieki_hip_del.menu" },
		{ MPN.seieki_ude, "_i_seieki_ude_del.menu" },
		{ MPN.seieki_ashi, "_i_seieki_ashi_del.menu" },
	};
}
