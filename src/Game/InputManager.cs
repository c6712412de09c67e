/*
 * Binds the generic listener-tracking singleton to this game's input manager type.
 */
using Base;

namespace Game
{
    public class InputManager : BaseInputManager<InputManager>
    {

    }
}
