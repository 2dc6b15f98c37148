/*
 * Enemy kinds numbered from None at 0 in declaration order.
 */
namespace IxnoVik.BossEditor
{
	public enum EnemyType
	{
		None = 0,
		Bloc,
		Turret,
		EMP,
		Bomb,
		Nb
	}
}
