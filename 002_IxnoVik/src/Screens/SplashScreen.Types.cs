/*
 * Declares enumerations and plain data structs for screen code: splash and menu states, tutorial
 * slides, difficulty levels, splash logos, loading progress and leaderboard views. It also
 * declares records for a rotation and a leaderboard row. These types carry no behaviour; they only
 * name states and group fields.
 */
using System;
using Microsoft.Xna.Framework;

namespace IxnoVik.Screens
{
    public enum Splash_State
    {
        /// <summary>
        /// InitiateLoad is -1, so it comes before the numbered states that start at zero.
        /// </summary>
        InitiateLoad = -1,
        PrepareSplashScreen = 0,
        ShowSplashScreen = 1,
        SplashScreenTransition = 2,
        SplashScreen = 3,
        PressStart = 4,


        ModeChoice = 5,

        SlotSelect = 6,

        New = 7,
        NewLoad = 8,
        NewValid = 9,

        Difficulty = 10,

        ArcadeChoice = 11,

        Intro = 12,

        Options = 13,
        OptionSound = 14,
        OptionGraphic = 15,
        OptionControl = 16,

        OptionParameter = 17,


        /// <summary>
        /// Done has no explicit value, so it becomes 18, one past OptionParameter.
        /// </summary>
        Done
    }

    public enum EndStory_State
    {
        Init = 0
    }




    public enum Tutorial_Slide
    {
        Slide_Basics,
        Slide_Items,
        Slide_Build,
        Slide_Action,
        Slide_Maze,
        Slide_Tips,
        Slide_BA_1,
        Slide_BA_2,

        /// <summary>
        /// Slide_Nb equals 8, the number of slides listed above it.
        /// </summary>
        Slide_Nb
    }

    public enum Difficulty
    {
        Easy,
        Normal,
        Hard,
        Hardcore
    }

    public struct RotationParameters
    {
        public int Index;
        public char Axis;
        public int Speed;
        public Matrix Transform;
    }

    public enum Bob_State
    {
        Wait,
        Fly,
        Roll,
        Shake,
        Go,
        PlayIntro,
        Done
    }

    public enum SplashScreenIndex
    {
        Galtano,
        LanleVia,
        FlatRedBall,
        Pad,
        None
    }

    public enum AsyncLoadingState
    { 
        NotStarted,
        LoadingScreen,
        Done
    }

    public enum LeaderboardState
    {
        LB_GlobalState,
        LB_FriendState,
        LB_Offline
    }

    public enum LeaderboardMode
    {
        LB_ArcadeRoom1,
        LB_ArcadeRoom2,
        LB_ArcadeRoom3,
        LB_ArcadeRoom4,
        LB_ArcadeRoom5,
        LB_ArcadeRoom6,
        LB_BossRush,
        LB_GlobalArcade
    }

    public struct RankLine
    {
        public int Rank;
        public string Name;
        /// <summary>
        /// Build is an array, so copying a RankLine shares the same byte array rather than
        /// duplicating it.
        /// </summary>
        public byte[] Build;
        public int Score;
    }
}
