// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox Live's marketplace and
// dashboard), which MonoGame does not provide. Only the members the game calls.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// There is no marketplace here, so the game is never bought: trial mode, unless a test
        /// sets SimulateTrialMode itself.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// No dashboard can be opened over the game.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }
}
