using System.Reflection;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class ArcadeTests
    {
        private readonly RunningGame _game;
        private readonly ITestOutputHelper _out;

        public ArcadeTests(RunningGame game, ITestOutputHelper output)
        {
            _game = game;
            _out = output;
        }

        private static string State()
        {
            var s = ScreenManager.CurrentScreen;
            var f = s.GetType().GetField("_current_state", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            return s.GetType().Name + " " + (f != null ? f.GetValue(s) : "");
        }

        [Fact]
        public void ArcadeRoom1()
        {
            int[] first = GlobalDatas.Instance.ArcadeDatas.ArcadeScores[0].Score;
            int kept = first[0];
            if (first[0] == -1) first[0] = 0;
            try
            {

                TitleMenu.Choose(_game, SplashScreen.Mode.Arcade);
                _game.Frames(15);
                // The cursor starts at the middle of the ring of rooms; room 1 is up and left of it.
                TitleMenu.MoveMouse(_game, -190, -100);
                _out.WriteLine(State());
                _game.Press(Keys.Enter);
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is ItemChoiceScreen, 600));
                _game.Frames(120);
                _out.WriteLine(State() + " | " + TitleMenu.Visible());
                _game.Press(Keys.Enter);
                for (int i = 0; i < 10; i++)
                {
                    _game.Frames(60);
                    _out.WriteLine(State() + " | " + TitleMenu.Visible());
                    if (ScreenManager.CurrentScreen is TutorialSlideScreen) _game.Press(Keys.Enter);
                }
            }
            finally
            {
                first[0] = kept;
            }
        }

        [Fact]
        public void BossRush()
        {
            bool kept = GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked;
            GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = true;
            try
            {

                TitleMenu.Choose(_game, SplashScreen.Mode.BossRush);
                Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is ItemChoiceScreen, 600));
                _game.Frames(120);
                _out.WriteLine(State() + " | " + TitleMenu.Visible());
                _game.Press(Keys.Enter);
                for (int i = 0; i < 10; i++)
                {
                    _game.Frames(60);
                    _out.WriteLine(State() + " | " + TitleMenu.Visible());
                    if (ScreenManager.CurrentScreen is TutorialSlideScreen) _game.Press(Keys.Enter);
                }
            }
            finally
            {
                GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = kept;
            }
        }
    }
}
