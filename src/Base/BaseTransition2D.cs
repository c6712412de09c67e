namespace Base
{
    /// <summary>
    /// Transition for 2D objects: the alpha is that of their SpriteRenderer or TextMesh, which BaseMonoBehaviour finds.
    /// </summary>
    public class BaseTransition2D : BaseTransition
    {
    }
}
