/*
 * Walks the menu pages with pad presses and checks the page number, the cursor, the joined
 * controls and the music each step leaves. The page numbers these tests rely on are 1 for the main
 * menu, 2 help, 3 options, 4 credits, 6 players, 7 quests and 10 pause. Every test starts from the
 * title page of a fresh game. The quest test turns trial mode off, and GameTest.Dispose turns it
 * back on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Diplomatie.Tests
{
    public class MenuTests : GameTest
    {
        [Fact]
        public void start_on_the_title_joins_player_one_and_opens_the_main_menu_with_music()
        {
            join();
            Assert.Equal(1, U.getPage());
            // Control value 2 marks player 1 as joined on a pad.
            Assert.Equal(2, U.getControl(0));
            Assert.Equal(0, D.getSound()._Num);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }

        [Fact]
        public void each_main_menu_button_leads_where_it_says()
        {
            join();
            int[] pages = { 6, 2, 3, 4 };
            for (int y = 0; y < 4; y++)
            {
                // The loop presses Down y times from the top each time. This only works if B
                // brings the cursor back to the first row.
                for (int i = 0; i < y; i++) press(Buttons.DPadDown);
                press(Buttons.A);
                Assert.Equal(pages[y], U.getPage());
                press(Buttons.B);
                Assert.Equal(1, U.getPage());
            }
            // Four steps down reach the fifth row, the Exit button.
            for (int i = 0; i < 4; i++) press(Buttons.DPadDown);
            press(Buttons.A);
            // Game.Exit only marks the game to end after this frame.
            Assert.True((bool)typeof(Game).GetField("_shouldExit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(G));
        }

        [Fact]
        public void help_has_three_screens_and_returns_where_it_was_opened()
        {
            join();
            press(Buttons.DPadDown);
            press(Buttons.A);
            for (int x = 0; x < 3; x++)
            {
                // Each A moves to the next help screen, one column to the right.
                Assert.Equal(new Point(x, 0), U.getButton().getActual());
                Assert.Equal(2, U.getPage());
                press(Buttons.A);
            }
            Assert.Equal(1, U.getPage());

            // The cursor is still on Help after returning, so Up reaches Players. Players, then
            // its Play row, leads to the quest page.
            press(Buttons.DPadUp);
            press(Buttons.A);
            press(Buttons.DPadDown);
            press(Buttons.A);
            press(Buttons.DPadDown);
            press(Buttons.Start); // level 0 of the caverns, then pause
            // The first Start entered the level. This second one opens the pause menu.
            press(Buttons.Start);
            Assert.Equal(10, U.getPage());
            press(Buttons.DPadDown);
            press(Buttons.A);
            for (int x = 0; x < 3; x++) press(Buttons.A);
            // Help opened from the pause menu must return to pause, not to the main menu.
            Assert.Equal(10, U.getPage());
        }

        [Fact]
        public void options_step_each_volume_by_a_quarter_and_wrap_to_full()
        {
            join();
            press(Buttons.DPadDown);
            press(Buttons.DPadDown);
            press(Buttons.A);
            Assert.Equal(3, U.getPage());
            Sound S = D.getSound();
            // Setting the volume to 1 gives the steps a known start. Each A takes off 0.25, and
            // from 0 the volume wraps to 1.
            S.setMusicVolume(1);
            float[] steps = { 0.75f, 0.5f, 0.25f, 0, 1 };
            foreach (float v in steps)
            {
                press(Buttons.A);
                Assert.Equal(v, S.getMusicVolume());
            }
            // Right moves the cursor to the sound volume button.
            press(Buttons.DPadRight);
            S.setSoundVolume(1);
            foreach (float v in steps)
            {
                press(Buttons.A);
                Assert.Equal(v, S.getSoundVolume());
                // The sound volume is applied to SoundEffect.MasterVolume as well.
                Assert.Equal(v, Microsoft.Xna.Framework.Audio.SoundEffect.MasterVolume);
            }
            // After its five steps the music volume has wrapped back to 1, and changing the sound
            // volume left it alone.
            Assert.Equal(1, S.getMusicVolume());
        }

        [Fact]
        public void credits_have_four_screens_then_the_menu()
        {
            join();
            // Credits is the fourth row of the main menu.
            for (int i = 0; i < 3; i++) press(Buttons.DPadDown);
            press(Buttons.A);
            for (int x = 0; x < 4; x++)
            {
                Assert.Equal(4, U.getPage());
                Assert.Equal(x, U.getButton().getActual().X);
                press(Buttons.A);
            }
            Assert.Equal(1, U.getPage());
        }

        [Fact]
        public void the_player_page_joins_and_leaves_and_starts_only_with_someone_joined()
        {
            join();
            press(Buttons.A);
            Assert.Equal(6, U.getPage());
            // On the player page, A switches player 1 between joined (2) and left (0).
            press(Buttons.A); // player 1 leaves
            Assert.Equal(0, U.getControl(0));
            // With no one joined, Down must leave the cursor on the first row, so Play cannot be
            // reached.
            press(Buttons.DPadDown);
            Assert.Equal(0, U.getButton().getActual().Y);
            press(1, Buttons.Start); // player 2 joins on its own pad
            Assert.Equal(2, U.getControl(1));
            press(Buttons.A); // player 1 joins again
            Assert.Equal(2, U.getControl(0));
            // Once someone has joined, Down reaches the Play row.
            press(Buttons.DPadDown);
            Assert.Equal(6, U.getPage());
            press(Buttons.A);
            Assert.Equal(7, U.getPage());
        }

        [Fact]
        public void the_quest_cursor_stays_on_unlocked_levels_and_start_builds_the_dungeon()
        {
            // In trial mode the quest cursor behaves differently. One frame is run so the game
            // sees the change before the menus are walked.
            Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = false;
            G.RunOneFrame();
            quests();
            Assert.Equal(7, U.getPage());
            press(Buttons.DPadRight);
            // Only level (0, 0) is unlocked at first, so Right stays put.
            Assert.Equal(new Point(0, 0), U.getButton().getActual());
            U.setUnlock(0, 1);
            press(Buttons.DPadRight);
            press(Buttons.DPadRight);
            // Unlocking level 1 lets the cursor reach (1, 0) but go no further, even after a
            // second Right.
            Assert.Equal(new Point(1, 0), U.getButton().getActual());
            press(Buttons.DPadDown);
            Assert.Equal(new Point(1, 0), U.getButton().getActual());

            press(Buttons.Start);
            Assert.False(U.inMenu());
            Assert.Equal(new Point(1, 0), U.getCampaign());
            Dungeon dg = D.getDungeon();
            int rooms = 0;
            for (int x = 0; x < dg.getMapSize().X; x++)
                for (int y = 0; y < dg.getMapSize().Y; y++)
                    if (dg.getMap(new Point(x, y)) != null) rooms++;
            // The dungeon built for this level has 10 non-null rooms in its grid.
            Assert.Equal(10, rooms);
            // Music track 1 plays in the level, where the menus play track 0.
            Assert.Equal(1, D.getSound()._Num);
            Assert.True(D.getNPC().isAlive(0));
        }

        [Fact]
        public void start_in_a_level_pauses_and_the_pause_buttons_work()
        {
            play(0, 1);
            press(Buttons.Start);
            Assert.True(U.inPause());
            Assert.Equal(10, U.getPage());
            // The cursor starts on Players, the first row of the pause page.
            press(Buttons.A); // Players
            Assert.Equal(6, U.getPage());
            press(Buttons.B);
            Assert.Equal(10, U.getPage());
            press(Buttons.DPadDown);
            press(Buttons.DPadDown);
            press(Buttons.A); // Play
            Assert.False(U.inMenu());

            press(Buttons.Start);
            // Playing track 3 first shows that Back really switches the music back to track 0.
            D.getSound().playMusic(3);
            press(Buttons.Back);
            Assert.False(U.inPause());
            // Back from the pause page leaves the level and goes to the main menu.
            Assert.Equal(1, U.getPage());
            Assert.Equal(0, D.getSound()._Num);
        }

        [Fact]
        public void when_a_track_ends_another_starts_after_a_five_second_fade()
        {
            join();
            Sound S = D.getSound();
            S.setMusicVolume(1);
            int first = S._Num;
            int length = (int)MediaPlayer.Queue.ActiveSong.Duration.TotalSeconds;
            // At 60 frames a second, these frames stop 3 seconds before the first song ends.
            // Frames go through Update only.
            frames(60 * (length - 3));
            Assert.Equal(first, S._Num);
            // Partway through the fade, the volume is between 0.01 and 0.24.
            Assert.InRange(MediaPlayer.Volume, 0.01f, 0.24f);
            frames(60 * 4);
            Assert.NotEqual(first, S._Num);
            // Four seconds later a different track is playing at volume 0.25.
            Assert.Equal(0.25f, MediaPlayer.Volume);
        }
    }
}
