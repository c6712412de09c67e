/*
 * Moves an object over a set time and then calls back. StartTravel reuses the object's component
 * of the requested type, or adds one, and overwrites its settings, so a new travel replaces one
 * already under way. Update moves by direction times speed for each frame's share of the remaining
 * time; direction is not normalised, so its length scales the distance.
 */
using UnityEngine;
using System;

namespace Base
{
    /// <summary>
    /// Moves the object along a direction at a speed (units a second) for a time, then calls the end function.
    /// </summary>
    public class BaseTravel : BaseMonoBehaviour
    {
        protected Vector3 direction;
        protected float speed;
        protected float remainingTime;
        protected Action endFunc;

        public static BaseTravel WithSpeedInTime(GameObject g, Vector3 direction, float speed, float time, Action endFunction)
        {
            return StartTravel<BaseTravel>(g, direction, speed, time, endFunction);
        }

        protected static T StartTravel<T>(GameObject g, Vector3 direction, float speed, float time, Action endFunction) where T : BaseTravel
        {
            T travel = g.GetComponent<T>();
            if (travel == null) travel = g.AddComponent<T>();
            travel.direction = direction;
            travel.speed = speed;
            travel.remainingTime = time;
            travel.endFunc = endFunction;
            return travel;
        }

        protected virtual void Update()
        {
            if (remainingTime > 0)
            {
                // The last step is capped: with 0.25 s left and 0.1 s frames, the moves are worth
                // 0.1, 0.1 and 0.05 s, so the callback fires once, on the frame the time runs out.
                float delta = Mathf.Min(Time.deltaTime, remainingTime);
                remainingTime -= delta;
                SetPos(direction * speed * delta, true);
                if (remainingTime <= 0 && endFunc != null)
                {
                    endFunc();
                }
            }
        }
    }
}
