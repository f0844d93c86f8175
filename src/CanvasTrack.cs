/*
 * Draws an off-screen pointer for linkedObject. Each LateUpdate the object's world position
 * becomes a camera viewport point, where 0..1 on each axis is on screen. Any axis outside that
 * range is clamped to the nearest edge. When clamping happened, the rect is anchored there and
 * displayIcon is shown; otherwise the icon is hidden.
 */
using UnityEngine;

public class CanvasTrack : MonoBehaviour
{
	public RectTransform rect;
    public GameObject displayIcon;
    public GameObject linkedObject;

    private bool isOutsideCamera = false;

    private void LateUpdate()
    {
        Track();
    }

    public void Track()
    {
        // With no active target the method returns early, so the icon stays shown or hidden as it
        // was last frame.
        if (linkedObject == null || !linkedObject.gameObject.activeInHierarchy)
            return;

        Vector3 viewPos = Camera.main.WorldToViewportPoint(linkedObject.transform.position);

        isOutsideCamera = false;

        // Example: a viewport point of (1.3, 0.5) becomes (1, 0.5), which pins the rect to the
        // middle of the right edge.
        if (viewPos.x < 0)
        {
            viewPos.x = 0;
            isOutsideCamera = true;
        }
        else if (viewPos.x > 1)
        {
            viewPos.x = 1;
            isOutsideCamera = true;
        }

        if (viewPos.y < 0)
        {
            viewPos.y = 0;
            isOutsideCamera = true;
        }
        else if (viewPos.y > 1)
        {
            viewPos.y = 1;
            isOutsideCamera = true;
        }

		if (isOutsideCamera)
		{
			// Setting anchorMin and anchorMax to the same point places the rect at that spot in
			// its parent. While the target is on screen the anchors are left where they were.
			rect.anchorMin = viewPos;
			rect.anchorMax = viewPos;

			if (!displayIcon.activeInHierarchy)
				displayIcon.SetActive(true);
		}
		else
		{
			if (displayIcon.activeInHierarchy)
				displayIcon.SetActive(false);
		}
    }
}
