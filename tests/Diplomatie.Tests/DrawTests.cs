using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Diplomatie.Tests
{
    /// <summary>
    /// Draws a frame as Game1.Draw does, into a picture the test can read.
    /// </summary>
    public class DrawTests : GameTest
    {
        Color[] frame()
        {
            GraphicsDevice gd = G.GraphicsDevice;
            PresentationParameters pp = gd.PresentationParameters;
            using (RenderTarget2D rt = new RenderTarget2D(gd, pp.BackBufferWidth, pp.BackBufferHeight))
            {
                gd.SetRenderTarget(rt);
                Draw draw = (Draw)typeof(Game1).GetField("_Draw", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(G);
                draw.draw(new SpriteBatch(gd));
                gd.SetRenderTarget(null);
                Color[] c = new Color[rt.Width * rt.Height];
                rt.GetData(c);
                return c;
            }
        }

        // Pixels of a layout rectangle (600-high layout), as the Xbox build places it on screen.
        bool[] cut(Color[] c, int x, int y, int w, int h, System.Func<Color, bool> keep)
        {
            Viewport v = G._ViewPortXBOX;
            float s = G.getScale();
            int width = G.GraphicsDevice.PresentationParameters.BackBufferWidth;
            bool[] r = new bool[(int)(w * s) * (int)(h * s)];
            for (int j = 0; j < (int)(h * s); j++)
                for (int i = 0; i < (int)(w * s); i++)
                    r[j * (int)(w * s) + i] = keep(c[(v.Y + (int)(y * s) + j) * width + v.X + (int)(x * s) + i]);
            return r;
        }

        // How wide the marked pixels of a cut spread, in screen pixels.
        int width(bool[] r)
        {
            int w = (int)(60 * G.getScale()), min = w, max = -1;
            for (int i = 0; i < r.Length; i++)
                if (r[i]) { min = System.Math.Min(min, i % w); max = System.Math.Max(max, i % w); }
            return max - min;
        }

        [Fact]
        public void menu_text_is_drawn_in_the_colour_asked_for()
        {
            // The title's name is black on its button.
            bool[] dark = cut(frame(), 245, 415, 300, 50, p => p.R < 60 && p.G < 60 && p.B < 60);
            Assert.Contains(true, dark);
        }

        [Fact]
        public void a_heros_minimap_shows_the_same_countdown_as_the_shared_one()
        {
            play(0, 1);
            D._PlayTime = 10;
            press(Microsoft.Xna.Framework.Input.Buttons.A, Microsoft.Xna.Framework.Input.Buttons.B);
            Assert.True(U.getMini(0));
            Color[] c = frame();
            // Panel 0 is the hero's, panel 1 the shared one; both print white at (10, 90).
            System.Func<Color, bool> white = p => p.R > 245 && p.G > 245 && p.B > 245;
            int mine = width(cut(c, 30 + 10, 30 + 90, 60, 25, white));
            int shared = width(cut(c, 630 + 10, 30 + 90, 60, 25, white));
            Assert.True(shared > 20, "290 is printed");
            Assert.InRange(mine, shared - 2, shared + 2);
        }
    }
}
