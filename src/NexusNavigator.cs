using System.Collections;
using UnityEngine;

/// <summary>
/// The interaction of a warp nexus: interacting with an active nexus starts a GatewayTransition to
/// its destination. A navigator nexus needs the NEXUS_NAVIGATOR technology; its destination is chosen
/// on the map (gamepad: InputController; mouse: a click on a nexus icon while this has focus).
/// </summary>
public class NexusNavigator : Interactable
{
    public const string NAVIGATOR_TECH = "NEXUS_NAVIGATOR";

    public GatewayTransition transitionPrefab;
    public string displayName;

    [System.NonSerialized]
    private WarpNexus _nexus;

    public WarpNexus Nexus
    {
        get
        {
            if (_nexus == null)
            {
                _nexus = GetComponent<WarpNexus>();
            }
            return _nexus;
        }
    }

    /// <summary>
    /// 0 beyond radius, else from 2 at the centre down to 1 at the radius.
    /// </summary>
    public override float InteractPriority
    {
        get
        {
            float dist = Vector3.Distance(transform.position, Player.PlayerPosition);
            if (dist > radius)
            {
                return 0f;
            }
            return 2f - dist / radius;
        }
    }

    private bool NavigatorReady => !Nexus.isNavigator || Player.PlayerHasTech(NAVIGATOR_TECH);

    private string Name => string.IsNullOrEmpty(displayName) ? Nexus.name : displayName;

    private void Update()
    {
        if (HasFocus)
        {
            MouseSelect();
            UpdatePrompt();
        }
    }

    public override void SetAsFocus()
    {
        base.SetAsFocus();
        MapManager.CurrentNexus = this;
        UpdatePrompt();
    }

    public override void ClearFocus()
    {
        base.ClearFocus();
        if (MapManager.CurrentNexus == this)
        {
            MapManager.CurrentNexus = null;
        }
    }

    /// <summary>
    /// Warps the player to the destination: marks this nexus used (a plain nexus then shows its map
    /// line) and the destination discovered, and raises GameEventManager.WarpComplete once the
    /// transition is over.
    /// </summary>
    public override void Interact()
    {
        if (!Nexus.active || !NavigatorReady || GameManager.Transition != null)
        {
            return;
        }

        SuperCoordinates destination = Nexus.Destination;
        if (destination == null)
        {
            return;
        }

        GatewayTransition transition = GameManager.StartTransition(transitionPrefab) as GatewayTransition;
        if (transition == null)
        {
            return;
        }
        transition.destination = destination;

        Nexus.used = true;
        if (!Nexus.isNavigator)
        {
            Nexus.showLine = true;
        }
        GameWorld.MarkDiscovered(Nexus.destinationId);

        // This object is destroyed with its sector during the warp, so the world waits for the end.
        Manager<GameWorld>.Instance.StartCoroutine(RaiseWarpComplete(Nexus.SuperCoordinates, destination));
    }

    private static IEnumerator RaiseWarpComplete(SuperCoordinates start, SuperCoordinates end)
    {
        while (GameManager.Transition != null)
        {
            yield return null;
        }
        GameEventManager.WarpComplete(start, end);
    }

    /// <summary>
    /// On a navigator nexus in map mode, a left click on a visible nexus icon makes it the destination.
    /// </summary>
    private void MouseSelect()
    {
        if (!Nexus.isNavigator || !Nexus.active || !NavigatorReady || !MapManager.IsMapMode)
        {
            return;
        }
        if (InputController.InputType != InputController.InputDevice.MouseKeyboard || !Input.GetMouseButtonDown(0))
        {
            return;
        }

        foreach (var hit in Manager<GameUIManager>.Instance.mapCameraTexture.MouseTargets)
        {
            NexusIcon icon = hit.collider.GetComponentInParent<NexusIcon>();
            if (icon != null && icon.IsVisible && icon.persistentId != Nexus.persistentId)
            {
                Nexus.destinationId = icon.persistentId;
                MapManager.NavigatorTarget = icon;
                break;
            }
        }
    }

    /// <summary>
    /// Prompt for the nexus state: inactive, navigator missing, no destination chosen, or ready to
    /// jump (the extra is the destination's map coordinates).
    /// </summary>
    public void UpdatePrompt()
    {
        if (!Nexus.active)
        {
            SetInteraction("NEXUS_INACTIVE", string.Empty, Name, string.Empty);
            return;
        }

        if (!NavigatorReady)
        {
            SetInteraction("NEXUS_ACTIVE", "NEXUS_NAVIGATOR_REQUIRED", Name, string.Empty);
            return;
        }

        SuperCoordinates destination = Nexus.Destination;
        if (destination == null)
        {
            SetInteraction("NEXUS_ACTIVE", Nexus.isNavigator ? "NEXUS_SELECT_DESTINATION" : string.Empty, Name, string.Empty);
            return;
        }

        SetInteraction("NEXUS_ACTIVE", "NEXUS_JUMP_HELP", Name, destination.DisplayFormat);
    }
}
