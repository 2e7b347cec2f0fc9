using System;

/// <summary>
/// モンスターの種族
/// </summary>
[Serializable]
public enum MonsterGenus
{
	/// <summary>
	/// Values run 0 to 68 with no gaps, so anything indexed by genus needs 69 entries.
	/// </summary>
	Mimi=0,			// ミミ
	Alpaca=1,		// アルパカ
	Teddi=2,		// テディ
	Alangel=3,		// アランジェル
	Noctal=4,		// ノクタル
	Misthos=5,		// ミストス
	Loth=6,			// ロス
	Pinpin=7,		// ピンピン
	Imp=8,			// インプ
	Delphinus=9,	// デルフィヌス
	Darkana=10,		// ダルカナ
	Cetus=11,		// ケトス
	
	/// <summary>
	/// Blank lines only group members; numbering continues without gaps across them.
	/// </summary>
	Altichia=12,	// アルチキア
	Bosceros=13,	// ボスケロス
	Serpens=14,		// セルペンス
	Ursapug=15,		// ウルサパグ
	Limos=16,		// リモス
	Lepo=17,		// レポー
	Hydra=18,		// ヒドラ
	Fungerrida=19,	// ファゲリダ
	Anima=20,		// アニマ
	Marchi=21,		// マーチ
	Ariesaurus=22,	// アリエサウルス
	Pleumon=23,		// プレオモン
	Sirius=24,		// シリウス
	Windy=25,		// ウィンディ
	Vulpiculus=26,	// ヴァルピクルス
	Celestia=27,	// セレスティア
	Odocian=28,		// オドキアン
	Zaria=29,		// ザリア
	Lyra=30,		// リラ
	Draco=31,		// ドラゴ
	Catana=32,		// カタナ
	Saltus=33,		// サルス
	Grossafilla=34,	// グロサフィラ
	Rosette=35,		// ロゼッタ
	Papiaty=36,		// パピアーチ
	Apus=37,		// アプス
	Laminas=38,		// ラミナス
	Buu=39,			// ブゥー
	Lennon=40,		// レノン
	Chorum=41,		// コーラム
	Vermis=42,		// ヴェルミス
	
	Mandagora=43,	// マンダゴラ
	Koinobori=44,	// コイノボリ
	Eburnia=45,		// エブルニア
	Hermes=46,		// ヘルメス
	Hamlamia=47,	// ハムラミア
	Aurelia=48,		// アウレリア
	Beluarana=49,	// ベルアラナ
	Tantibus=50,	// タンティバス
	Pacata=51,		// パカタ
	Pixie=52,		// ピクシー
	Foiegras=53,	// フォワグラ
	Latrina=54,		// トリナ
	Nimbus=55,		// ニンバス
	Kappapagos=56,	// カッパパゴス
	Fortuna=57,		// フォルトゥナ
	Lanterna=58,	// ランテルナ
	Frosty=59,		// フロスティ
	Chimera=60,		// キマイラ
	
	Monoceros=61,	// モノケロース
	Pegasus=62,		// ペガサス
	Golem=63,		// ゴーレム
	Phoenix=64,		// フェニックス
	Naga=65,		// ナーガ
	Garuda=66,		// ガルーダ
	Cosmos=67,		// コスモス
	/// <summary>
	/// Ammonite is the highest value; a new genus added after it would be 69.
	/// </summary>
	Ammonite=68,	// アンモナイト
}
