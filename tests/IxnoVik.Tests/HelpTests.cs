using System.Collections.Generic;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class HelpTests
    {
        private readonly RunningGame _game;

        public HelpTests(RunningGame game)
        {
            _game = game;
            _game.BackToTitle();
        }

        /// <summary>Title ▸ Help shows the 8 tutorial slides one after another (Right pages on, wrapping to the first; Left wraps back to the last), and Enter returns to the title.</summary>
        [Fact]
        public void HelpPagesThroughTheEightSlidesAndReturnsToTheTitle()
        {
            TitleMenu.Choose(_game, SplashScreen.Mode.Help);
            Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is TutorialSlideScreen, 600));
            _game.Frames(10);

            var titles = new List<string>();
            for (int i = 0; i < (int)Tutorial_Slide.Slide_Nb; ++i)
            {
                Assert.Equal((Tutorial_Slide)i, TutorialSlideScreen.CURRENT_TUTO_SLIDE);
                titles.Add(TitleMenu.Window("TitleSprite").Text.ToString());
                _game.Press(Keys.Right);
            }
            Assert.Equal(Tutorial_Slide.Slide_Basics, TutorialSlideScreen.CURRENT_TUTO_SLIDE);
            Assert.Equal(titles[0], TitleMenu.Window("TitleSprite").Text.ToString());
            Assert.Equal(8, new HashSet<string>(titles).Count);

            // Left from the first slide wraps to the last one.
            _game.Press(Keys.Left);
            Assert.Equal(Tutorial_Slide.Slide_BA_2, TutorialSlideScreen.CURRENT_TUTO_SLIDE);
            Assert.Equal(titles[7], TitleMenu.Window("TitleSprite").Text.ToString());

            _game.Press(Keys.Enter);
            Assert.True(_game.FramesUntil(() => ScreenManager.CurrentScreen is SplashScreen, 600));
            Assert.True(_game.FramesUntil(() => TitleMenu.Shown("MainMenu"), 120));
        }
    }
}
