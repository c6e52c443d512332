/*
 * Plays level 0 of campaign 1 through the menus and then drives it with pad presses and direct
 * calls on NPC, Map and Dungeon, checking walking, combat, healing, loot, room changes, locked
 * rooms, winning and losing. Each test lays out its own scene with the GameTest helpers
 * (clearRoom, place, monster) and advances time with world. roam moves from room to room through
 * Data.loadDungeon until a condition holds. Each test gets a fresh Game1 from GameTest's
 * constructor.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Diplomatie.Tests
{
    public class LevelTests : GameTest
    {
        // The pad buttons that face a hero in each of the six directions.
        static readonly Buttons[][] toward =
        {
            new[] { Buttons.DPadLeft, Buttons.DPadDown }, new[] { Buttons.DPadLeft }, new[] { Buttons.DPadLeft, Buttons.DPadUp },
            new[] { Buttons.DPadRight, Buttons.DPadUp }, new[] { Buttons.DPadRight }, new[] { Buttons.DPadRight, Buttons.DPadDown },
        };

        NPC N => D.getNPC();

        /// <summary>
        /// A pause of 120 world frames between actions, which includes two updateSlow calls.
        /// </summary>
        void cooldown()
        {
            world(120);
        }

        [Fact]
        public void the_hero_walks_strikes_shoots_and_heals_and_monsters_fight_back()
        {
            play(0, 1);
            clearRoom();
            place(0, new Point(4, 6));
            // Two world frames before the first press.
            world(2);

            press(Buttons.DPadRight);
            float x = N.getPos(0).X;
            world(20);
            // 20 frames of walking must move the hero more than 20 pixels to the right.
            Assert.True(N.getPos(0).X > x + 20);
            press(); // released: the hero stops
            place(0, new Point(4, 6));

            // The near monster is the hero's right-hand neighbour. The far one stands on the same
            // row, so a shot to the right can reach it.
            int near = monster(47, new Point(5, 6)), far = monster(44, new Point(8, 6));
            N.setExhaust(near, 100000); // both stand still until fighting back below
            N.setExhaust(far, 100000);
            // Pressing and releasing Right turns the hero to face the near monster without leaving
            // it walking.
            press(Buttons.DPadRight);
            press();
            float hp = N.getHealth(near);
            // keep sets the old and new pad states to the same value, so A counts as held rather
            // than freshly pressed.
            keep(Buttons.A); // held A strikes
            Assert.True(N.getHealth(near) < hp);

            cooldown();
            // Moving the near monster off the row leaves the line of fire clear to the far one.
            place(near, new Point(4, 7));
            hp = N.getHealth(far);
            press(Buttons.B);
            world(60);
            // The shot may kill the far monster outright, so a dead target also passes.
            Assert.True(N.getHealth(far) < hp || !N.isAlive(far));

            cooldown();
            N.attacked(0, 20, -1);
            hp = N.getHealth(0);
            press(Buttons.X);
            Assert.True(N.getHealth(0) > hp);

            hp = N.getHealth(0);
            // With its exhaust at -1, the near monster is free to act again. The 600 frames that
            // follow give it time to hurt the hero.
            N.setExhaust(near, -1);
            world(600);
            Assert.True(N.getHealth(0) < hp);
        }

        [Fact]
        public void gold_and_chest_loot_are_picked_up_and_swapped()
        {
            play(0, 1);
            clearRoom();
            place(0, new Point(6, 6));
            press(Buttons.DPadRight);
            press();
            Point front = new Point(7, 6);
            Map m = D.getMap();

            // A decoration of kind 0 with value 25 is gold, and picking it up must add exactly 25.
            m.setDeco(front, 0, 25);
            press(Buttons.A);
            Assert.Equal(25, N.getGold(0));
            Assert.Equal(-1, m.getDeco(front));

            m.setDeco(front, 208, 0);
            press(Buttons.A); // the chest opens on its loot
            // The opened chest shows decoration 96 + loot. Loot below 64 is equipment, in slot
            // loot / 16. Loot from 64 up is a skill.
            int loot = m.getDeco(front) - 96;
            Assert.InRange(loot, 1, 3 * 16 + 64);
            press(Buttons.A); // the loot is taken, what the hero had is left
            if (loot / 16 < 4)
            {
                // For example, loot 35 gives item 3 in slot 2, and decoration (2 + 6) * 16 = 128
                // is left in front of the hero.
                Assert.Equal(loot % 16, N.getEquipement(0, loot / 16).X);
                Assert.Equal((loot / 16 + 6) * 16, m.getDeco(front));
            }
            else
            {
                int row = loot / 16 - 4;
                // For example, loot 70 is skill 6 in row 0, and decoration 160 is left behind.
                Assert.Equal(loot % 16, N.getSkill(0, row));
                Assert.Equal((row + 10) * 16, m.getDeco(front));
            }
        }

        [Fact]
        public void standing_on_an_open_exit_moves_the_heroes_to_the_next_room()
        {
            play(0, 1);
            Map m = D.getMap();
            Dungeon dg = D.getDungeon();
            Point room = dg.getMapPos();
            for (int x = 0; x < 13; x++)
                for (int y = 0; y < 13; y++)
                {
                    Point c = new Point(x, y);
                    int exit = m.getExit(c);
                    // Only a free exit cell whose way is open in the dungeon qualifies.
                    if (exit == -1 || !dg.getWay(room, exit) || !m.isFree(c)) continue;
                    for (int d = 0; d < 6; d++)
                    {
                        Point from = m.getNeighbor(c, d);
                        if (from.X == -1 || !m.isFree(from) || m.getExit(from) != -1) continue;
                        place(0, from);
                        // from lies in direction d from c, so the hero must face the opposite
                        // direction, (d + 3) % 6, to walk back into c.
                        press(toward[(d + 3) % 6]);
                        for (int f = 0; f < 120 && dg.getMapPos() == room; f++) world(1);
                        Assert.Equal(dg.getNeighbor(room, exit, true), dg.getMapPos());
                        // D.getMap() is read again because the room change replaces the map. The
                        // hero must be recorded on its new cell.
                        Assert.Equal(0, D.getMap().getNPC(N.getCase(0)));
                        return;
                    }
                }
            Assert.Fail("the first room has an open exit");
        }

        // Kills every monster in the room, and what they leave behind.
        void killAll()
        {
            // getNb is read on every pass, so characters added during a round are reached. Twenty
            // rounds also catch what the dead leave behind.
            for (int round = 0; round < 20; round++)
                for (int i = 4; i < N.getNb(); i++)
                    if (N.isAlive(i) && N.getTeam(i) != 0) N.attacked(i, 100000, -1);
        }

        // Walks the dungeon's ways, clearing locked rooms on the way, until done says so.
        void roam(Func<bool> done)
        {
            // A fixed seed makes the walk the same on every run.
            Random r = new Random(1);
            Dungeon dg = D.getDungeon();
            for (int step = 0; step < 2000 && !done(); step++)
            {
                // A locked room is cleared first, so its ways can be followed.
                if (dg.isMapLocked()) killAll();
                int dir = r.Next(6);
                if (dg.getWay(dg.getMapPos(), dir)) D.loadDungeon(dir);
            }
            Assert.True(done());
        }

        [Fact]
        public void a_locked_room_opens_when_its_monsters_are_dead()
        {
            play(0, 1);
            Dungeon dg = D.getDungeon();
            roam(() => dg.isMapLocked() && !dg.isQuest(dg.getMapPos()));
            killAll();
            Assert.False(dg.isMapLocked());
        }

        [Fact]
        public void beating_the_boss_wins_records_unlocks_and_saves()
        {
            play(0, 1);
            Dungeon dg = D.getDungeon();
            roam(() => dg.isQuest(dg.getMapPos()));
            N.addGold(0, 100);
            D._PlayTime = 60;
            killAll();
            Assert.Equal(1, D.getEnd());
            Assert.Equal(0, D.getText().getToRead(0));
            // With 100 gold and a play time of 60, the test expects a score of 100 * 240 / 100 =
            // 240 and a recorded time of 240.
            Assert.Equal(100 * 240 / 100, D.getScore(0, 1));
            Assert.Equal(240, D.getTime(0, 1));
            Assert.Equal(1, U.getUnlock(1));
            Assert.Contains("<_Time>", File.ReadAllText(SaveFile));

            // Playing track 6 first shows that Start really switches the music back to track 0.
            D.getSound().playMusic(6);
            press(Buttons.Start);
            Assert.Equal(7, U.getPage());
            Assert.True(U.inMenu());
            Assert.Equal(0, D.getSound()._Num);
        }

        [Fact]
        public void the_level_is_lost_when_every_hero_is_dead()
        {
            play(0, 1);
            N.attacked(0, 100000, -1);
            // Killing the only hero ends the level with end value 2, and queues dialogue 1 instead
            // of dialogue 0.
            Assert.Equal(2, D.getEnd());
            Assert.Equal(1, D.getText().getToRead(0));
            press(Buttons.Start);
            Assert.Equal(7, U.getPage());
            Assert.Equal(0, D.getSound()._Num);
        }
    }
}
