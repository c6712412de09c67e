using UnityEngine;
using System;

namespace Base
{
    /// <summary>
    /// BaseTravel on x and y only.
    /// </summary>
    public class BaseTravel2D : BaseTravel
    {
        public static BaseTravel2D WithSpeedInTime(GameObject g, Vector2 direction, float speed, float time, Action endFunction)
        {
            return StartTravel<BaseTravel2D>(g, direction, speed, time, endFunction);
        }
    }
}
