/*
 * Drives the game with simulated button presses and checks saving and the trial limit. The first
 * test confirms no save exists, changes progress and both volumes, presses Back to write SaveFile,
 * then restarts the game and reads every value back. The second checks that the quest cursor stops
 * at column 1 in trial and moves past it once trial is off.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Diplomatie.Tests
{
    public class SaveTests : GameTest
    {
        [Fact]
        public void back_on_the_options_saves_and_the_next_start_loads_it()
        {
            StringWriter said = new StringWriter();
            TextWriter was = Console.Out;
            Console.SetOut(said);
            // Console output is restored in finally, so a failing join cannot leave later tests
            // writing into this buffer.
            try { join(); } finally { Console.SetOut(was); }
            Assert.Contains("no saves", said.ToString());

            U.setUnlock(2, 3);
            D.setScore(1, 2, 420);
            D.setTime(1, 2, 95);
            press(Buttons.DPadDown);
            press(Buttons.DPadDown);
            press(Buttons.A);
            press(Buttons.A); // music 0.25 -> 0
            press(Buttons.DPadRight);
            press(Buttons.A); // sound 0.75 -> 0.5
            press(Buttons.Back);
            Assert.True(File.Exists(SaveFile));

            G.Dispose();
            // The new instance has only the file to go on, because the old one has been disposed.
            G = start();
            join();
            Assert.Equal(0f, D.getSound().getMusicVolume());
            Assert.Equal(0.5f, D.getSound().getSoundVolume());
            Assert.Equal(3, U.getUnlock(2));
            Assert.Equal(420, D.getScore(1, 2));
            Assert.Equal(95, D.getTime(1, 2));
        }

        [Fact]
        public void the_trial_keeps_the_quest_cursor_to_the_first_two_levels()
        {
            quests();
            U.setUnlock(0, 5);
            G.RunOneFrame();
            Assert.True(G.trial);
            // Three presses right still leave the cursor in column 1 while trial is on.
            for (int i = 0; i < 3; i++) press(Buttons.DPadRight);
            Assert.Equal(new Point(1, 0), U.getButton().getActual());

            Guide.SimulateTrialMode = false;
            G.RunOneFrame();
            press(Buttons.DPadRight);
            Assert.Equal(new Point(2, 0), U.getButton().getActual());
        }
    }
}
