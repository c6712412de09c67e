using UnityEngine;

namespace Base
{
    /// <summary>
    /// BasePlayer in 2D, as BaseCamera2D follows it.
    /// </summary>
    public class BasePlayer2D : BasePlayer
    {
        public virtual Vector2 GetCenter2D()
        {
            return new Vector2(transform.position.x, transform.position.y);
        }
    }
}
