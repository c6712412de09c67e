namespace Base
{
    /// <summary>
    /// Transition for UI objects: the alpha is that of their Graphic (Image or Text), which BaseMonoBehaviour finds.
    /// </summary>
    public class BaseTransitionUI : BaseTransition
    {
    }
}
