/*
 * Checks that the game starts on menu page 0, that a frame sets the window title without changing
 * page, and, through reflection on the private _Batch field, that frames reuse one batch object.
 */
using System.Reflection;
using Xunit;

namespace Diplomatie.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void the_game_opens_on_the_title_page_and_draws_it()
        {
            Assert.Equal(0, U.getPage());
            Assert.True(U.inMenu());
            G.RunOneFrame();
            Assert.Equal(G.gameName, G.Window.Title);
            Assert.Equal(0, U.getPage());
            // Every frame draws with the same batch.
            FieldInfo batch = typeof(Game1).GetField("_Batch", BindingFlags.NonPublic | BindingFlags.Instance);
            object first = batch.GetValue(G);
            G.RunOneFrame();
            Assert.Same(first, batch.GetValue(G));
        }
    }
}
