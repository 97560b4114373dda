using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Edge radar on the HUD: every object with an EdgedarTarget that the player can see but that is
/// off screen gets an icon on a ring around the screen centre, in the direction of the object. It
/// also marks the secondary weapons' lock, and tells which icon is under the mouse for right-click
/// locking. Nothing shows in map mode or outside play.
/// </summary>
public class Edgedar : MonoBehaviour
{
    [Tooltip("Inactive icon copied for each tracked object")]
    public EdgedarIcon iconPrototype;
    public RectTransform iconContainer;
    [Tooltip("Distance in pixels from the screen centre at which the icons sit")]
    public float ringRadius = 300f;
    [Tooltip("How close in pixels the mouse must be to an icon to hover it")]
    public float hoverRadius = 24f;

    private Dictionary<PersistentObject, EdgedarIcon> _icons = new Dictionary<PersistentObject, EdgedarIcon>();
    private ISecondaryTarget _secondaryLock;

    /// <summary>
    /// The target the secondary weapons are locked on, or null; its icon shows the lock mark.
    /// </summary>
    public ISecondaryTarget SecondaryLock
    {
        get { return _secondaryLock; }
        set
        {
            _secondaryLock = value;
            UpdateLockMarks();
        }
    }

    /// <summary>
    /// The icon nearest the mouse within hoverRadius, or null.
    /// </summary>
    public EdgedarIcon HoverSelect
    {
        get
        {
            Vector2 mouse = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            EdgedarIcon best = null;
            float bestDistance = hoverRadius;
            foreach (EdgedarIcon icon in _icons.Values)
            {
                if (icon == null || !icon.gameObject.activeSelf)
                {
                    continue;
                }
                Vector3 position = icon.transform.position;
                float distance = Vector2.Distance(mouse, new Vector2(position.x, position.y));
                if (distance <= bestDistance)
                {
                    best = icon;
                    bestDistance = distance;
                }
            }
            return best;
        }
    }

    void Update()
    {
        HashSet<PersistentObject> tracked = new HashSet<PersistentObject>();

        bool show = GameManager.Context == GameManager.GameContext.IN_GAME
            && Player.PlayerShip != null
            && !(Manager<MapManager>.Exists && MapManager.IsMapMode);
        if (show)
        {
            Camera view = Camera.main;
            Vector2 centre = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            foreach (PersistentObject persistent in GameWorld.ActivePersistents)
            {
                if (persistent == null || persistent == Player.PlayerShip || !persistent.IsAlive)
                {
                    continue;
                }
                EdgedarTarget target = persistent.EdgedarTarget;
                if (target == null || !VisibilityManager.CanPlayerSee(persistent.Visible))
                {
                    continue;
                }
                if (view != null && IsOnScreen(view, persistent.Position))
                {
                    continue;
                }

                // Top-down view: world x and z map to screen x and y.
                Vector3 offset = persistent.Position - Player.PlayerPosition;
                Vector2 direction = new Vector2(offset.x, offset.z);
                if (direction.magnitude <= 0f)
                {
                    continue;
                }
                direction /= direction.magnitude;

                EdgedarIcon icon;
                if (!_icons.TryGetValue(persistent, out icon) || icon == null)
                {
                    icon = Instantiate(iconPrototype, iconContainer, false);
                    _icons[persistent] = icon;
                }
                icon.gameObject.SetActive(true);
                icon.target = persistent.MapIcon;
                icon.image.color = target.iconColor;
                Vector2 position = centre + direction * ringRadius;
                icon.transform.position = new Vector3(position.x, position.y, 0f);
                tracked.Add(persistent);
            }
        }

        // Icons of objects that left, died, were destroyed or went on screen are removed.
        List<PersistentObject> gone = new List<PersistentObject>();
        foreach (KeyValuePair<PersistentObject, EdgedarIcon> pair in _icons)
        {
            if (!tracked.Contains(pair.Key))
            {
                gone.Add(pair.Key);
            }
        }
        foreach (PersistentObject persistent in gone)
        {
            EdgedarIcon icon = _icons[persistent];
            _icons.Remove(persistent);
            if (icon != null)
            {
                icon.gameObject.SetActive(false);
                Destroy(icon.gameObject);
            }
        }

        UpdateLockMarks();
    }

    private static bool IsOnScreen(Camera view, Vector3 worldPosition)
    {
        Vector3 screen = view.WorldToScreenPoint(worldPosition);
        return screen.z > 0f && screen.x >= 0f && screen.x <= Screen.width && screen.y >= 0f && screen.y <= Screen.height;
    }

    private void UpdateLockMarks()
    {
        Component lockComponent = _secondaryLock as Component;
        PersistentObject locked = lockComponent != null ? lockComponent.GetComponent<PersistentObject>() : null;
        foreach (KeyValuePair<PersistentObject, EdgedarIcon> pair in _icons)
        {
            if (pair.Value != null)
            {
                pair.Value.lockIndicator.SetActive(locked != null && pair.Key == locked);
            }
        }
    }
}
