using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A UI area that shows what sourceCamera sees (the map, the shipyard grid) and turns the mouse over
/// it into that camera's terms: the viewport point under the mouse, and what a ray from the camera
/// through that point hits.
/// </summary>
public class CameraTexture : MonoBehaviour
{
    const int MAX_TARGETS = 64;

    [Tooltip("The camera whose view this area shows")]
    public Camera sourceCamera;

    private List<RaycastHit> _mouseTargets = new List<RaycastHit>();
    private RaycastHit[] _hitBuffer = new RaycastHit[MAX_TARGETS];
    private int _targetsFrame = -1;

    /// <summary>
    /// The mouse position as a viewport point of the source camera: 0 to 1 across this area, left
    /// to right and bottom to top (z is 0). The area is this object's RectTransform in screen
    /// pixels, or the whole screen without one.
    /// </summary>
    public Vector3 MousePosition
    {
        get
        {
            Vector3 mouse = Input.mousePosition;
            RectTransform rectTransform = transform as RectTransform;
            if (rectTransform == null)
            {
                return new Vector3(mouse.x / Screen.width, mouse.y / Screen.height, 0f);
            }

            Rect rect = rectTransform.rect;
            Vector3 origin = rectTransform.position;
            float x = (mouse.x - (origin.x + rect.x)) / rect.width;
            float y = (mouse.y - (origin.y + rect.y)) / rect.height;
            return new Vector3(x, y, 0f);
        }
    }

    /// <summary>
    /// Colliders under the mouse in the source camera's view, nearest first; empty when the mouse is
    /// outside the area. Worked out once per frame.
    /// </summary>
    public List<RaycastHit> MouseTargets
    {
        get
        {
            if (_targetsFrame != Time.frameCount)
            {
                _targetsFrame = Time.frameCount;
                FindTargets();
            }
            return _mouseTargets;
        }
    }

    private void FindTargets()
    {
        _mouseTargets.Clear();
        if (sourceCamera == null)
        {
            return;
        }

        Vector3 viewport = MousePosition;
        if (viewport.x < 0f || viewport.x > 1f || viewport.y < 0f || viewport.y > 1f)
        {
            return;
        }

        // The ray runs from the camera's near plane through the point one unit further in.
        Vector3 origin = sourceCamera.ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, 0f));
        Vector3 further = sourceCamera.ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, 1f));
        int count = Physics.RaycastNonAlloc(origin, further - origin, _hitBuffer);
        for (int i = 0; i < count; i++)
        {
            _mouseTargets.Add(_hitBuffer[i]);
        }
    }
}
