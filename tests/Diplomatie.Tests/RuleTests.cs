using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace Diplomatie.Tests
{
    /// <summary>
    /// The rules that the jobs rest on, through the game's own classes.
    /// </summary>
    public class RuleTests : GameTest
    {
        [Fact]
        public void exercise_skills_3_to_5_multiply_a_heros_damage_by_2_4_and_8()
        {
            play(0, 1);
            int plain = D.getDamage(0, 1, false);
            int[] times = { 2, 4, 8 };
            for (int k = 0; k < 3; k++)
            {
                D.getNPC().setSkill(0, 2, 3 + k);
                Assert.Equal(plain * times[k], D.getDamage(0, 1, false));
            }
        }

        [Fact]
        public void silence_costs_four_times_a_plain_attack_and_another_special_twice()
        {
            Info I = D.getInfo();
            // Classes 44, 30 and 34: the same strike, plain, with special 1, with Silence.
            Assert.Equal(300, I.getExhaust(44, 0));
            Assert.Equal(2 * 300, I.getExhaust(30, 0));
            Assert.Equal(4 * 300, I.getExhaust(34, 0));
        }

        [Fact]
        public void an_all_around_strike_hits_each_direction_once()
        {
            play(0, 1);
            clearRoom();
            place(0, new Point(6, 6));
            D.getNPC().setSkill(0, 2, 2);
            D.attack(0, 1);
            List<int> dirs = new List<int>();
            Attack A = D.getAttack();
            for (int i = 0; i < A.getNb(); i++)
                if (A.isAlive(i) && A.getNPC(i) == 0) dirs.Add(A.getDirection(i));
            dirs.Sort();
            Assert.Equal(new List<int> { 0, 1, 2, 3, 4, 5 }, dirs);
        }

        [Fact]
        public void a_shooter_seeks_a_spot_in_line_with_a_hero()
        {
            play(0, 1);
            clearRoom();
            place(0, new Point(6, 6));
            int s = monster(28, new Point(8, 7));
            D.getNPC().update();
            D.getNPC().update(); // its cooldown runs out
            D.getAI().launch();
            // (7, 6), beside the hero, is two steps from the shooter.
            Assert.Equal(0, D.getAI().getPath(s, new Point(7, 6)));
        }

        [Fact]
        public void hex_neighbours_are_mutual_and_cells_round_trip_through_pixels()
        {
            play(0, 1);
            Map m = D.getMap();
            for (int x = 0; x < 13; x++)
                for (int y = 0; y < 13; y++)
                {
                    Point c = new Point(x, y);
                    Assert.Equal(c, D.posToCase(D.caseToPos(c)));
                    for (int d = 0; d < 6; d++)
                    {
                        Point n = m.getNeighbor(c, d);
                        if (n.X == -1) continue;
                        Assert.Equal(c, m.getNeighbor(n, (d + 3) % 6));
                        // A step in direction d from the centre of c leads into n.
                        Vector2 v = D.getMovement(d);
                        Vector2 p = D.caseToPos(c) + v * (d == 1 || d == 4 ? 54 : 50);
                        Assert.Equal(n, D.posToCase(p));
                    }
                }
            Assert.Equal(new Point(-1, -1), m.getNeighbor(new Point(0, 0), 1));
            Assert.Equal(new Point(-1, -1), m.getNeighbor(new Point(12, 12), 5));
        }

        [Fact]
        public void dialogues_queue_once_in_order_and_tutorials_only_in_their_level()
        {
            Text T = D.getText();
            Assert.True(T.setDialogue(3));
            Assert.False(T.setDialogue(3));
            Assert.True(T.setDialogue(12));
            Assert.True(T.setDialogue(16));
            Assert.Equal(3, T.getToRead(0));
            T.checkDialogue();
            Assert.Equal(12, T.getToRead(0));
            Assert.Equal(16, T.getToRead(1));
            T.checkDialogue();
            T.checkDialogue();
            Assert.True(T.noDialogue());
            T.checkDialogue();
            Assert.True(T.noDialogue());
            // Four pending fill the queue; a fifth waits until one is read.
            foreach (int v in new[] { 4, 5, 6, 7 }) Assert.True(T.setDialogue(v));
            Assert.False(T.setDialogue(17));
            T.checkDialogue();
            Assert.True(T.setDialogue(17));
            Assert.Equal(17, T.getToRead(3));

            play(0, 1); // a level that is no tutorial: the reset forgets what was shown
            Assert.False(T.setDialogue(3));
            Assert.False(T.setDialogue(12));
            Assert.True(T.setDialogue(0));
            Assert.True(T.setDialogue(16));
        }

        [Fact]
        public void effects_touch_their_stat_renew_give_way_to_the_catch_all_and_expire()
        {
            play(0, 1);
            clearRoom();
            NPC N = D.getNPC();
            int m = monster(44, new Point(3, 3));
            for (int stat = 1; stat <= 5; stat++)
            {
                N.attacked(m, 0, stat); // a malus on that stat alone
                for (int other = 1; other <= 5; other++)
                    Assert.Equal(other <= stat ? 0.5f : 1f, N.getSpecialBoost(m, other));
            }
            N.attacked(m, 0, 8 + 2); // the same stat as a bonus takes its slot
            Assert.Equal(1.5f, N.getSpecialBoost(m, 2));

            N.attacked(m, 0, 6); // no slot is left for a sixth effect
            Assert.Equal(1.5f, N.getSpecialBoost(m, 2));

            int c = monster(44, new Point(3, 5));
            N.attacked(c, 0, 2);
            N.attacked(c, 0, 6); // the catch-all touches every stat
            Assert.Equal(0.5f, N.getSpecialBoost(c, 3));
            N.attacked(c, 0, 8 + 3); // and keeps new effects out
            Assert.Equal(0.5f, N.getSpecialBoost(c, 3));
            N.attacked(c, 0, 6); // renewed, it clears the others
            Assert.Equal(6, N.getSpecial(c, 0));
            for (int a = 1; a < 5; a++) Assert.Equal(-1, N.getSpecial(c, a));
            for (int stat = 1; stat <= 4; stat++) N.attacked(c, 0, stat); // the other slots fill up
            N.attacked(c, 0, 8 + 6); // a catch-all bonus still replaces the catch-all malus
            Assert.Equal(1.5f, N.getSpecialBoost(c, 3));

            for (int t = 0; t < 10 * 30; t++) N.update();
            for (int stat = 1; stat <= 5; stat++) Assert.Equal(1f, N.getSpecialBoost(m, stat) * N.getSpecialBoost(c, stat));
        }

        [Fact]
        public void the_path_goes_around_a_wall()
        {
            play(0, 1);
            clearRoom();
            Map m = D.getMap();
            Point start = new Point(6, 3), goal = new Point(6, 9);
            place(0, start);
            for (int x = 2; x <= 10; x++) m.setDeco(new Point(x, 6), 40, 100);

            AIGoto go = new AIGoto(G, D);
            go.reset();
            go.setPath(0, goal, 0);
            go.setPath(0);
            int cost = go.getPath(0, start);
            Assert.True(cost > 6, "a straight line would take 6 steps");

            // Downhill from the start reaches the goal without crossing the wall.
            Point c = start;
            while (go.getPath(0, c) > 0)
            {
                Point next = new Point(-1, -1);
                for (int d = 0; d < 6; d++)
                {
                    Point n = m.getNeighbor(c, d);
                    if (n.X != -1 && go.getPath(0, n) == go.getPath(0, c) - 1) next = n;
                }
                Assert.NotEqual(-1, next.X);
                Assert.True(m.isDecoFree(next));
                c = next;
            }
            Assert.Equal(goal, c);

            // On open ground, cells found again more cheaply before they spread keep the lower
            // cost, so the first cell has a next step.
            for (int x = 2; x <= 10; x++) m.setDeco(new Point(x, 6), -1, -1);
            place(0, new Point(10, 5));
            go.setSearch(0);
            go.setPath(0, new Point(8, 0), 0);
            go.setPath(0);
            Assert.True(go.getObjectifTemp(0).X > 0, "the next cell is set");
        }

        [Fact]
        public void a_character_with_no_goal_or_no_free_step_stops()
        {
            play(0, 1);
            clearRoom();
            Point goal = new Point(6, 9);
            place(0, new Point(6, 3));
            AIGoto go = new AIGoto(G, D);
            go.reset();
            go.setPath(1, goal, 0); // another character's goal, left in the shared list
            go.newStep(0); // no goal of its own since the reset
            Assert.Equal(new Point(-2, -2), go.getObjectifTemp(0));

            // The only way through a wall is a gap that another character holds.
            for (int x = 0; x < 13; x++) if (x != 6) D.getMap().setDeco(new Point(x, 6), 40, 100);
            monster(44, new Point(6, 6));
            place(0, new Point(6, 5));
            go.setSearch(0);
            go.setPath(0, goal, 0);
            go.setPath(0);
            Assert.NotEqual(-1, go.getPath(0, new Point(6, 5)));
            Assert.Equal(new Point(-2, -2), go.getObjectifTemp(0));
        }
    }
}
