/*
 * State manager singleton holding the current level, starting at 1, and both players' scores.
 */
using Base;

namespace Game
{
    public class StateManager : BaseStateManager<StateManager>
    {
        public int currentLevel = 1;
        public int player1Score;
        public int player2Score;
    }
}
