/// <summary>
/// ゲーム3でエクストラ判定するキャラクタ(値はCharaNoと同じ)
/// </summary>
public enum EnemyType
{
	Iroha	= 0,
	Sana	= 4,
	Madoka	= 5,
	Homura	= 6,
	Kyoko	= 9,
}
