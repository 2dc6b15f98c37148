/*
 * Declares the game-mode enumeration and a room score record that holds two integers and a rank
 * character.
 */
namespace IxnoVik.GlobalDataClasses
{
	public enum GameMode
	{
		Survival,
		Attack,
		Defense,
        FPPBoss,
        NoobRoom,                
        None,
        Shop,
        GameOver,

        Build,
        Maze,
        JungleBoss,

        Splash,

        BonusRoom,
        VolcanoBoss,

        Arcade,
        JunkBoss,
        IceBoss,
        QuanticBoss,

        Leaderboards,
        BossRushScore,
        StoryScore,
        
        Credits,

        /// <summary>
        /// Nb gets the value 22, the number of members declared before it, because values run
        /// implicitly from zero.
        /// </summary>
        Nb
    }

    public struct RoomScore
    {
        public int X;
        public int Y;
        public char Rank;
    }
}
