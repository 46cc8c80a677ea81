/*
 * Turns mouse press and release into at most one swipe per frame. Poll does its work once per
 * frame, called from Update or from the first query. It clears the last result and compares the
 * release position with the stored press position. Update and the static queries share the static
 * state, so a press is kept even in frames where nothing queries.
 */
using UnityEngine;

/// <summary>
/// A press, drag and release past minDistance is one swipe along its longer axis, reported for the
/// frame of the release. Update keeps the press even while nobody asks.
/// </summary>
public class SwipeManager : MonoBehaviour
{
    private const float minDistance = 50f;
    private static Vector3 pressPosition;
    private static Direction? swipe;
    /// <summary>
    /// -1 makes the first Poll run whatever the frame count.
    /// </summary>
    private static int polledFrame = -1;

    private void Update()
    {
        Poll();
    }

    private static void Poll()
    {
        if (polledFrame == Time.frameCount)
        {
            return;
        }
        polledFrame = Time.frameCount;
        swipe = null;

        if (Input.GetMouseButtonDown(0))
        {
            pressPosition = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            Vector3 delta = Input.mousePosition - pressPosition;
            float x = System.Math.Abs(delta.x);
            float y = System.Math.Abs(delta.y);
            // The longer axis must reach 50; (40, 30) gives no swipe. Equal lengths go to the
            // vertical branch, so (60, -60) gives Down.
            if (System.Math.Max(x, y) >= minDistance)
            {
                if (x > y)
                {
                    swipe = delta.x < 0 ? Direction.Left : Direction.Right;
                }
                else
                {
                    swipe = delta.y < 0 ? Direction.Down : Direction.Up;
                }
            }
        }
    }

    public static bool IsSwipingLeft()
    {
        Poll();
        return swipe == Direction.Left;
    }

    public static bool IsSwipingRight()
    {
        Poll();
        return swipe == Direction.Right;
    }

    public static bool IsSwipingUp()
    {
        Poll();
        return swipe == Direction.Up;
    }

    public static bool IsSwipingDown()
    {
        Poll();
        return swipe == Direction.Down;
    }
}
