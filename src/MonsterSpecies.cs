/*
 * Names every monster species with explicit values running contiguously from 0 to 188. Japanese
 * headings group them and blank lines split groups further, neither changing numbering, so a
 * stored integer keeps mapping to the same species.
 */
using System;

/// <summary>
/// モンスターの種族
/// </summary>
[Serializable]
public enum MonsterSpecies
{
	// ミミ
	Planus=0,
	/// <summary>
	/// Adding a species mid-list would renumber every later member and change what stored integers
	/// decode to; 189 is the next free value.
	/// </summary>
	Siccus=1,
	Brunneis=2,
	Dulcis=3,
	Rufus=4,
	Ostrinus=5,
	Furvus=6,
	Tellus=7,
	Lichenas=8,
	Pratus=9,
	Coccineus=10,
	Mentha=11,
	Imberis=12,
	Smaragdus=13,
	Luteus=14,
	Futurus=15,
	Gelida=16,
	Serrulata=17,
	Roseus=18,
	Albus=19,
	Cinereus=20,
	Reconditus=21,
	Pruina=22,
	Lavandula=23,
	Banomi=24,
	Foliatus=25,
	Matcha=26,
	Viridis=27,
	Matutino=28,
	Flavus=29,
	Eclipsis=30,
	Callainus=31,
	Olivarum=32,
	Caerulus=33,
	
	// アルパカ
	Orca=34,
	/// <summary>
	/// This heading's block spans 34 to 57, 24 species.
	/// </summary>
	Lunaris=35,
	Ventus=36,
	Harena=37,
	Auratus=38,
	Roborovskii=39,
	Bruma=40,
	Silva=41,
	Herpothamnus=42,
	Rubus=43,
	Mineralis=44,
	Hibiscus=45,
	Floridus=46,
	Lacteus=47,
	Terralacteus=48,
	Sesamae=49,
	Aurilateus=50,
	Muccidus=51,
	Ayrshirae=52,
	Scelerisque=53,
	Umbra=54,
	Succulentus=55,
	Autumnus=56,
	Dama=57,
	
	// テディ
	Nebula=58,
	/// <summary>
	/// Spans 58 to 74, 17 species.
	/// </summary>
	Roscida=59,
	Levis=60,
	Fragaria=61,
	Sobrius=62,
	Gramineus=63,
	Placenta=64,
	Pulvereus=65,
	Amethistus=66,
	Crepuscula=67,
	Nucis=68,
	Eros=69,
	Pomum=70,
	Lotus=71,
	Persici=72,
	Yogurt=73,
	Messis=74,
	
	// アランジェル
	Tabbi=75,
	/// <summary>
	/// Spans 75 to 95 in three blank-line sub-groups.
	/// </summary>
	Fulvus=76,
	Fulmen=77,
	Tigirs=78,
	Albitigris=79,
	Taedatigris=80,
	Rubertigris=81,
	Bellustigris=82,
	Auritigris=83,
	
	Leopardalis=84,
	Tenebrapardus=85,
	Albipardus=86,
	Rosapardus=87,
	Marepardus=88,
	
	Sanguineus=89,
	Ferus=90,
	Panda=91,
	Rosapanda=92,
	Lutopanda=93,
	Albipanda=94,
	Camelopardalis=95,
	
	// ノクタル
	Lava=96,
	/// <summary>
	/// Spans 96 to 107.
	/// </summary>
	Oceanus=97,
	Robigo=98,
	
	Venenosa=99,
	
	Calx=100,
	Creta=101,
	Petra=102,
	Rubinus=103,
	Sapphirus=104,
	Sucineus=105,
	
	Carbona=106,
	Melona=107,
	
	// ミストス
	Kami=108,
	/// <summary>
	/// Spans 108 to 121.
	/// </summary>
	Sanctus=109,
	Lacuna=110,
	
	Tepidus=111,
	Nympha=112,
	Stigma=113,
	Kanchana=114,
	Suvarna=115,
	
	Procyone=116,
	Vagus=117,
	Fulgens=118,
	Illumina=119,
	Cyonis=120,
	Mango=121,
	
	// ロス
	Penguin=122,
	/// <summary>
	/// Spans 122 to 128.
	/// </summary>
	Littus=123,
	Boudin=124,
	Platyrhynchos=125,
	
	Gemma=126,
	Raptoris=127,
	Talpa=128,
	
	// ピンピン
	Folimons=129,
	/// <summary>
	/// Spans 129 to 142.
	/// </summary>
	Ninja=130,
	
	Arbor=131,
	Cataracta=132,
	Adtonitus=133,
	Calidus=134,
	
	Argenteus=135,
	Aureus=136,
	Metallicus=137,
	Obsidus=138,
	Platineus=139,
	
	Crustulis=140,
	Globus=141,
	Nubis=142,
	
	// インプ
	Barbarus=143,
	/// <summary>
	/// Spans 143 to 151; Persona at 152 opens the next heading.
	/// </summary>
	Vipera=144,
	Glacialis=145,
	Lama=146,
	Vitaminum=147,
	Orchitis=148,
	Ornatus=149,
	Fantasma=150,
	Occisor=151,
	// マーチ（遭遇）
	Persona=152,

	/// <summary>
	/// No new heading appears until Literati, so 152 to 174 share Persona's heading.
	/// </summary>
	Osseus=153,
	Dura=154,
	Fossileus=155,
	Gelata=156,
	Fervidus=157,
	Fumus=158,
	Spiritus=159,
	Electrica=160,
	Ion=161,
	Neon=162,
	Plasma=163,
	
	Macao=164,
	Ararauna=165,
	Pavo=166,
	
	Nyan=167,
	Algafons=168,
	Venus=169,
	Galaxias=170,
	Ortus=171,
	Aquatilis=172,
	Ignis=173,
	Scintillae=174,
	
	// シリウス（ハローイベント）
	Literati=175,

	/// <summary>
	/// Ends at Prairi, 184; values 185 to 188 each sit alone under their own heading.
	/// </summary>
	Mumia=176,
	Diurna=177,
	Tartaros=178,
	Aetherius=179,
	Cicatrix=180,
	Oculus=181,
	Ruberoculus=182,
	Daemon=183,
	Prairi=184,
	
	// ケトス（春分氏神イベント）
	Samkranti=185,
	// ロス（夏至氏神イベント）
	Aestiva=186,
	// ミストス（冬至氏神イベント）
	Penicullus=187,
	// リラ（預からぬもの）
	Nova=188,
}
