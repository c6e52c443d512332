using Xunit;

namespace Diplomatie.Tests
{
    public class ContentTests : GameTest
    {
        // Menu strings that no code reads.
        static readonly int[] unused = { 4, 8, 15, 18, 43, 44, 45, 46 };
        // Dialogues that nothing queues.
        static readonly int[] silent = { 4, 7 };

        [Fact]
        public void every_text_and_dialogue_the_code_reads_is_there_and_the_drawn_ones_are_not_empty()
        {
            Text T = D.getText();
            for (int i = 0; i < 67; i++)
            {
                Assert.NotNull(T.getText(i));
                if (System.Array.IndexOf(unused, i) < 0) Assert.NotEqual("", T.getText(i));
            }
            for (int d = 0; d < 19; d++)
            {
                for (int l = 0; l < 6; l++) Assert.NotNull(T.getDialogue(d, l));
                if (System.Array.IndexOf(silent, d) < 0) Assert.NotEqual("", T.getDialogue(d, 0).Trim());
            }
            // Lines 2-4 of the controls dialogue leave room for the buttons drawn at their start.
            for (int l = 2; l < 5; l++) Assert.StartsWith("     ", T.getDialogue(3, l));
        }
    }
}
