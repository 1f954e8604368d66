/*
 * Static helpers that build DOTween moves for waiters and customers, with linear easing. Each
 * duration is worked out from the distance, so a character moves at a steady pace whatever the
 * length of the path. Only the waiter speed can be changed at runtime.
 */
using UnityEngine;

using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

using SyteRoLibrary;

public class MovementController : MonoBehaviour 
{
    private static float waiter_movespeed = 200.0f;
    private static float customer_movespeed = 50.0f;
    private static float movespeed_time_multiplier = 20.0f;
    
    public static void SetWaiterMovespeed(int _movespeed)
    {
        waiter_movespeed = _movespeed;
    }

    public static TweenerCore<Vector3, Path, PathOptions> WaiterMovement(Transform waiter, Vector3[] path)
    {
        float distance = 0.0f;

        // Sums straight segments in XY, because the Vector2 conversion drops z. The CatmullRom
        // curve that is followed differs slightly from this length. A path with fewer than two
        // points gives a duration of 0.
        for (int i = 0; i < (path.Length - 1); i++)
        {
            distance += Vector2.Distance(path[i], path[i + 1]);
        }

        float movetime = CalculateMoveTime(distance, waiter_movespeed);

        return waiter.DOPath(path, movetime, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.Linear);
    }

    public static TweenerCore<Vector3, Path, PathOptions> CustomerMovementPath(Transform customer, Vector3[] path)
    {
        float distance = 0.0f;
        
        for (int i = 0; i < (path.Length - 1); i++)
        {
            distance += Vector2.Distance(path[i], path[i + 1]);
        }

        float movetime = CalculateMoveTime(distance, customer_movespeed);
        
        return customer.DOPath(path, movetime, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.Linear);
    }

    public static Tweener CustomerMovement(Transform customer, Vector3 point)
    {
        // Distance is measured from the customer's current position, in XY only.
        float distance = Vector2.Distance(customer.position, point);
        float movetime = CalculateMoveTime(distance, customer_movespeed);

        return customer.DOMove(point, movetime).SetEase(Ease.Linear);
    }

    /// <summary>
    /// A distance of 5 at customer speed 50 gives 5*20/50 = 2 s; at the default waiter speed of 200
    /// it gives 0.5 s.
    /// </summary>
    private static float CalculateMoveTime(float dist, float movespeed)
    {
        return (dist * movespeed_time_multiplier) / movespeed;
    }
}
