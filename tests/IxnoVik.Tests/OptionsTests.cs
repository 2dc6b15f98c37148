/*
 * Tests the options menu opened from the title: lowering the music volume, remapping the Up key
 * and resetting every binding, and refusing a key that another action already uses. Each test
 * highlights a page with SelectOption and opens it with Enter, then acts through
 * RunningGame.Press. It leaves with Escape and reads the save file back as XML through SavedFile
 * and SavedUpKey. The OptionsSave and BindingsSave values found there are compared with
 * GlobalDatas and the input manager, and each test ends back on MainMenu.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxnoVik.Tests
{
    [Collection("Game")]
    public class OptionsTests
    {
        private readonly RunningGame _game;

        public OptionsTests(RunningGame game)
        {
            _game = game;
            _game.BackToTitle();
        }

        /// <summary>
        /// Loads the single .sav file found by RunningGame.SaveFile afresh on each call, so it
        /// reflects the latest write.
        /// </summary>
        private XElement SavedFile()
        {
            return XDocument.Load(_game.SaveFile()).Root;
        }

        /// <summary>Options ▸ Sound: Left lowers the music volume, and leaving the page writes it to the save file.</summary>
        [Fact]
        public void ChangedMusicVolumeIsSavedOnLeavingTheSoundPage()
        {
            int before = GlobalDatas.Instance.OptionsDatas.MusicVolume;
            // At 0, Left cannot lower the volume, so the volume is raised to 1 first and 0 is
            // still expected. For example, 7 gives 6, and 0 gives 0.
            int expected = before > 0 ? before - 1 : 0;
            if (before == 0)
                GlobalDatas.Instance.OptionsDatas.MusicVolume = before = 1;

            TitleMenu.Choose(_game, SplashScreen.Mode.Options);
            Assert.True(_game.FramesUntil(() => TitleMenu.Shown("OptionSounds"), 60));
            SelectOption("OptionSounds");
            TitleMenu.Confirm(_game, Keys.Enter);
            Assert.True(_game.FramesUntil(() => TitleMenu.Shown("OptionSoundMusic"), 60));
            _game.Press(Keys.Left);
            Assert.Equal(expected, GlobalDatas.Instance.OptionsDatas.MusicVolume);
            // The entry's text ends with a space and the volume, such as "... 6".
            Assert.EndsWith(" " + expected, TitleMenu.Window("OptionSoundMusic").Text.ToString());

            // Leaving the Sound page is what writes the volume to the file, as text.
            TitleMenu.Confirm(_game, Keys.Escape);
            Assert.Equal(expected.ToString(), SavedFile().Element("OptionsSave").Element("MusicVolume").Value);

            TitleMenu.Confirm(_game, Keys.Escape);
            Assert.True(_game.FramesUntil(() => TitleMenu.Shown("MainMenu"), 60));
        }

        /// <summary>Options ▸ Controls: a key given to "Up" moves the menus and is written to the save on leaving;
        /// "reset all" brings the default key back, saved the same way.</summary>
        [Fact]
        public void RemappedKeyIsSavedAndResetAllRestoresTheDefault()
        {
            TitleMenu.Choose(_game, SplashScreen.Mode.Options);
            Assert.True(_game.FramesUntil(() => TitleMenu.Shown("OptionControls"), 60));
            SelectOption("OptionControls");
            TitleMenu.Confirm(_game, Keys.Enter);
            Assert.True(_game.FramesUntil(() => TitleMenu.Shown("ControllUpInput"), 60));

            // Enter on the Up entry opens the capture popup, and the next key pressed becomes the
            // Up key.
            TitleMenu.Confirm(_game, Keys.Enter);
            Assert.True(TitleMenu.Shown("ControllPopup"));
            _game.Press(Keys.I);
            _game.Frames(2);
            Assert.Equal(Keys.I, SP_Game.CustomInputManager.KeyUp.KeyButton);

            TitleMenu.Confirm(_game, Keys.Escape);
            // Both the file and the in-memory bindings keep the key as its integer (Keys.I is 73),
            // as the first entry of the Up binding.
            Assert.Equal((int)Keys.I, SavedUpKey());
            Assert.Equal((int)Keys.I, GlobalDatas.Instance.CompleteDatas.BindingsSave.InputBindings[(int)SPG_Buttons.Up][0]);

            // Back on the options list, the new key moves the selection up (Controls → Parameters).
            _game.Press(Keys.I);
            // The new Up key moves the highlight from Controls to Parameters, which shows as black
            // text.
            Assert.Equal(Microsoft.Xna.Framework.Color.Black, TitleMenu.Window("OptionParameters").TextColor);

            // Down goes back to Controls so that Enter reopens the controls page.
            _game.Press(Keys.Down);
            TitleMenu.Confirm(_game, Keys.Enter);
            Assert.True(_game.FramesUntil(() => TitleMenu.Shown("ControllUpInput"), 60));
            // Eleven Downs from the Up entry reach the "reset all" entry, which Enter triggers
            // before Escape leaves and saves. The default Up key expected after the reset is Z.
            for (int i = 0; i < 11; ++i)
                _game.Press(Keys.Down);
            TitleMenu.Confirm(_game, Keys.Enter);
            TitleMenu.Confirm(_game, Keys.Escape);
            Assert.Equal(Keys.Z, SP_Game.CustomInputManager.KeyUp.KeyButton);
            Assert.Equal((int)Keys.Z, SavedUpKey());

            TitleMenu.Confirm(_game, Keys.Escape);
            Assert.True(_game.FramesUntil(() => TitleMenu.Shown("MainMenu"), 60));
        }

        /// <summary>Options ▸ Controls: a key another action already uses is refused ("already" message, the capture stays
        /// open), Escape cancels the capture, and the binding is unchanged.</summary>
        [Fact]
        public void KeyBoundElsewhereIsRefusedAndEscapeCancelsTheCapture()
        {
            TitleMenu.Choose(_game, SplashScreen.Mode.Options);
            Assert.True(_game.FramesUntil(() => TitleMenu.Shown("OptionControls"), 60));
            SelectOption("OptionControls");
            TitleMenu.Confirm(_game, Keys.Enter);
            Assert.True(_game.FramesUntil(() => TitleMenu.Shown("ControllUpInput"), 60));
            // The current Up key is kept to check that it is still bound after the capture is
            // cancelled.
            Keys up = SP_Game.CustomInputManager.KeyUp.KeyButton;

            TitleMenu.Confirm(_game, Keys.Enter);
            // The key bound to Right is already in use, so the "already" message replaces the
            // capture popup.
            _game.Press(SP_Game.CustomInputManager.KeyRight.KeyButton);
            Assert.True(TitleMenu.Shown("ControllAlready"));
            Assert.False(TitleMenu.Shown("ControllPopup"));

            // Escape closes the message and the capture together, leaving the Up entry shown and
            // its key unchanged.
            _game.Press(Keys.Escape);
            Assert.False(TitleMenu.Shown("ControllAlready"));
            Assert.False(TitleMenu.Shown("Popup"));
            _game.Frames(2);
            Assert.Equal(up, SP_Game.CustomInputManager.KeyUp.KeyButton);
            Assert.True(TitleMenu.Shown("ControllUpInput"));

            TitleMenu.Confirm(_game, Keys.Escape);
            // Leaving the page still saves the old key.
            Assert.Equal((int)up, SavedUpKey());
            TitleMenu.Confirm(_game, Keys.Escape);
            Assert.True(_game.FramesUntil(() => TitleMenu.Shown("MainMenu"), 60));
        }

        /// <summary>Moves up the options list until the entry is the highlighted (black) one.</summary>
        private void SelectOption(string entry)
        {
            // Presses Up at most four times, stopping once the entry is black, the highlight
            // colour; if four presses do not reach it, the assertion below fails.
            for (int i = 0; i < 4 && TitleMenu.Window(entry).TextColor != Microsoft.Xna.Framework.Color.Black; ++i)
                _game.Press(Keys.Up);
            Assert.Equal(Microsoft.Xna.Framework.Color.Black, TitleMenu.Window(entry).TextColor);
        }

        private int SavedUpKey()
        {
            // The InputBindings children are ordered by SPG_Buttons value, so the child at Up's
            // index holds Up's keys, and its first child is the primary key as an integer.
            XElement up = SavedFile().Element("BindingsSave").Element("InputBindings").Elements().ElementAt((int)SPG_Buttons.Up);
            return int.Parse(up.Elements().First().Value);
        }
    }
}
