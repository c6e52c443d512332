using System;
using System.IO;
using System.Reflection;
using Diplomatie;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

// MonoGame holds one Game at a time: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Diplomatie.Tests
{
    /// <summary>
    /// Starts the game as Program.Main does, in its own save folder, and feeds it pad presses the
    /// way UI.checkControl reads them.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        internal Game1 G;
        protected readonly string Saves = Path.Combine(Path.GetTempPath(), "diplomatie-" + Guid.NewGuid());

        protected GameTest()
        {
            // The storage stand-in keeps its containers under XDG_DATA_HOME.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Saves);
            G = start();
        }

        internal static Game1 start()
        {
            Game1 g = new Game1();
            g.FirstInit();
            g.IsFixedTimeStep = false;
            g.RunOneFrame();
            return g;
        }

        public void Dispose()
        {
            G.Dispose();
            Guide.SimulateTrialMode = true;
        }

        internal Data D => (Data)typeof(Game1).GetField("_D", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(G);
        internal UI U => G.getUI();
        internal string SaveFile => Path.Combine(Saves, "SavedGames", G.gameName, G.gameName + ".sav");

        /// <summary>
        /// One frame with these pad buttons freshly pressed by player p, through the menu or the
        /// in-game handler, as UI.checkControl chooses.
        /// </summary>
        internal void press(int p, params Buttons[] buttons)
        {
            hold(p, buttons);
            U.getControlSlave()._PadOld[p] = new GamePadState();
            if (U.inMenu()) U.checkMenuPress();
            else game(p);
        }

        /// <summary>
        /// One in-game frame with these buttons held down since the last one.
        /// </summary>
        internal void keep(params Buttons[] buttons)
        {
            hold(0, buttons);
            game(0);
        }

        void game(int p)
        {
            typeof(UI).GetMethod("checkGamePress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(U, new object[] { p });
        }

        internal void press(params Buttons[] buttons)
        {
            press(0, buttons);
        }

        /// <summary>
        /// Player p's pad, connected, with these buttons held since the last frame.
        /// </summary>
        internal void hold(int p, params Buttons[] buttons)
        {
            GamePadState s = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
            U.getControlSlave()._PadNew[p] = s;
            U.getControlSlave()._PadOld[p] = s;
        }

        /// <summary>
        /// Frames through Game1.Update only.
        /// </summary>
        internal void frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                G.SuppressDraw();
                G.RunOneFrame();
            }
        }

        /// <summary>
        /// Title page, then Start: player 1 joins on a pad and the main menu opens.
        /// </summary>
        internal void join()
        {
            press(Buttons.Start);
        }

        /// <summary>
        /// From the title page to the quest page: main menu, player page, its Play row.
        /// </summary>
        internal void quests()
        {
            join();
            press(Buttons.A);
            press(Buttons.DPadDown);
            press(Buttons.A);
        }

        /// <summary>
        /// From the title page to level (x, campaign y).
        /// </summary>
        internal void play(int x = 0, int y = 0)
        {
            quests();
            U.getButton().setActual(new Point(x, y));
            press(Buttons.A);
        }

        /// <summary>
        /// Empties the current room of decorations, water and exits, so a test lays out its own.
        /// </summary>
        internal void clearRoom()
        {
            Map m = D.getMap();
            for (int x = 0; x < 13; x++)
                for (int y = 0; y < 13; y++)
                {
                    Point c = new Point(x, y);
                    if (m.getGround(c) == -1) continue;
                    m.setGround(c, 0);
                    m.setDeco(c, -1, -1);
                    m.setExit(c, -1);
                }
        }

        /// <summary>
        /// Moves character n to cell c, as a door change does.
        /// </summary>
        internal void place(int n, Point c)
        {
            D.getMap().setNPC(D.getNPC().getCase(n), -1);
            D.getNPC().teleportNPC(n, c);
        }

        /// <summary>
        /// A new monster of class classe on cell c; returns its number.
        /// </summary>
        internal int monster(int classe, Point c)
        {
            D.addNPC(classe, 1, c);
            return D.getMap().getNPC(c);
        }

        /// <summary>
        /// World frames as Game1.Update runs them while no dialogue or menu is open.
        /// </summary>
        internal void world(int n)
        {
            for (int i = 1; i <= n; i++)
            {
                D.update();
                if (i % 5 == 0) D.getNPC().updateAnimation();
                if (i % 60 == 0) D.updateSlow();
            }
        }
    }
}
