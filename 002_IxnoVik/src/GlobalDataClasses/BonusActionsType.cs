/*
 * Bonus action kinds in three blank-line groups; values are implicit from BA_Bullseye at 0, so
 * reordering members renumbers every later one.
 */
namespace IxnoVik.GlobalDataClasses {
	public enum BonusActionsType {
		BA_Bullseye,
		BA_Multikill,
		BA_XPGetter,
		BA_Chain, // feature when you can't do more strike damage
		BA_Naked,
		BA_OneLifer,
		BA_PerfectTiming,
		BA_Freezer,
		BA_Lazy,
		BA_Paradox,

		BA_Strike,
		BA_Dodge,
		BA_Glue,
		BA_PowerSteering,
		BA_Company,
		BA_Bomber,
		BA_Funker,
		BA_Vacuum,
		BA_Knight,
		BA_BBQ,

		BA_Shotgun,
		BA_TriggerCrazy,
		BA_Windjammer,
		BA_FireWall,
		BA_Highway,
		BA_Toxic,

		BA_Nb
	}
}
