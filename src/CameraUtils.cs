/*
 * Converts screen pixels to points on a horizontal ground plane through Camera.main, and world
 * points back to screen. The plane faces up through the shared static GroundPosition, so changing
 * that field moves the plane for every later call.
 */
using UnityEngine;

public class CameraUtils
{
    public static Vector3 GroundPosition = Vector3.zero;

    public CameraUtils()
    {
    }

    public static Vector3 ScreenMiddleTopToWorldGroundPosition()
    {
        var screenMiddleTop = new Vector2(
            x: Screen.width / 2.0f,
            y: Screen.height);

        return ScreenToGroundWorldPosition(screenMiddleTop);
    }
    
    public static Vector3 ScreenMiddleBottomToWorldGroundPosition()
    {
        var screenMiddleBottom = new Vector2(
            x: Screen.width / 2.0f,
            y: 0);

        return ScreenToGroundWorldPosition(screenMiddleBottom);
    }

    public static Vector3 ScreenToGroundWorldPosition(Vector3 position) {
        var screenPosition = new Vector2(position.x, position.y);
        var ray = Camera.main.ScreenPointToRay(screenPosition);
        var plane = new Plane(Vector3.up, GroundPosition);
        var rayDistance = 0f;

        var groundWorldPosition = Vector3.zero;

        // If the ray is parallel to the plane or points away from it, Raycast fails and
        // Vector3.zero is returned, the same as a real hit at the origin.
        if (plane.Raycast(ray, out rayDistance)) {
            groundWorldPosition = ray.GetPoint(rayDistance);
        }

        return groundWorldPosition;
    }

    public static Vector3 WorldToScreen(Vector3 worldPosition) {
        return Camera.main.WorldToScreenPoint(worldPosition);
    }
}
