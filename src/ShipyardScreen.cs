/*
 * Runs the station shipyard, where the player picks a module from a list, points at a hex cell
 * with the mouse or a gamepad, and builds there or recycles what is there. Update turns input into
 * a hovered cell and a selected module each frame. TryBuildModule checks the cost and then the
 * placement through CanBuildAt, charges the player and spawns a build effect. RecycleModule
 * refunds the module in full, along with any modules left disconnected by its removal. After each
 * change, RefreshGrid repaints the grid and fills the empty neighbour cells where the current
 * BuildSelection may legally go.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ship and BuildSelection must be set before the screen handles input. Update only logs a warning
/// while Ship is null, and Open reads Ship's stats directly.
/// </summary>
public class ShipyardScreen : StationScreen {
    /// <summary>
    /// Each placement rule has a pair of values. X_BLOCKED means the new module breaks its own
    /// rule. BLOCKS_X means the new module would break the rule of a module already on the ship.
    /// </summary>
    public enum BuildError {
        NONE = 0,
        UNCONNECTED = 5,
        SLOT_FULL = 10,
        MAX_SIZE = 15,
        ENGINES_BLOCKED = 20,
        BLOCKS_ENGINES = 21,
        MISSILES_BLOCKED = 30,
        BLOCKS_MISSILES = 31,
        HABITAT_BLOCKED = 40,
        BLOCKS_HABITAT = 41,
        INSTALLED_LIMIT = 50,
        HOPPER_BLOCKED = 60,
        BLOCKS_HOPPER = 61,
        BLOCKS_AXIAL = 70,
        AXIAL_BLOCKED = 71,
        LAUNCHER_BLOCKED = 80,
        BLOCKS_LAUNCHER = 81
    }

    [Tooltip("Camera texture displaying the ship grid")]
    public CameraTexture cameraTexture;

    public BlueprintPanel blueprintPanel;

    public BuildMessages errorMessage;

    public ModuleBuildEffect buildEffectPrefab;

    public ModuleRecycleEffect recycleEffectPrefab;

    public Color resourceColor;

    public Color insufficientResourcecolor;

    public Color normalOutline;

    public Color fadedOutline;

    public Color hoverOutline;

    public Color hoverGlow;

    public Color legalBuildFill;

    public ModuleInfoPanel moduleInfo;

    public ModuleSelection moduleSelectionPrefab;

    public RectTransform moduleListContainer;

    public ScrollRect moduleListScrollRect;

    public ShipStatDisplay shipStats;

    private Ship _ship;

    private ShipGridCell _mouseCell;

    private float virtualMouseTimer;

    private ShipModule _selectedShipModule;

    private ShipModule _buildSelection;

    /// <summary>
    /// Crew capacity recorded in Open, so Close can tell whether the visit changed it.
    /// </summary>
    private int startMaxCrew;

    /// <summary>
    /// Reused buffer for Physics.OverlapSphereNonAlloc in GetCellAt, so no array is allocated per
    /// query. At most 256 colliders are examined per query.
    /// </summary>
    [NonSerialized]
    private Collider[] colliderCache = new Collider[256];

    public Ship Ship {
        get {
            return _ship;
        }
        set {
            // Repaints at once so the build highlights match the new ship.
            _ship = value;
            RefreshGrid();
        }
    }

    public ShipModule BuildSelection {
        get {
            return _buildSelection;
        }
        set {
            // Setting the same module again does nothing, which avoids repeating the hint and
            // redrawing the grid.
            if (value != _buildSelection) {
                _buildSelection = value;
                moduleInfo.ShowBuildDetails(value);
                if (value != null) {
                    if (InputController.InputType == InputController.InputDevice.Gamepad) {
                        string key = "SHIPYARD.CONTROLLER_BUILD";
                        errorMessage.ShowMessage(LocalizationManager.GetLocalizedText(key, true), key, 4f);
                    } else {
                        string key = "SHIPYARD.CLICK_TO_BUILD";
                        // The hint's "[x]" placeholder is replaced with the chosen module's name
                        // and shown for 4 seconds.
                        errorMessage.ShowMessage(LocalizationManager.GetLocalizedText(key, true).Replace("[x]", value.moduleName), key, 4f);
                    }
                }
                RefreshGrid();
            }
        }
    }

    private ShipModule SelectedShipModule {
        get {
            return _selectedShipModule;
        }
        set {
            _selectedShipModule = value;
        }
    }

    private ShipGrid ShipGrid => Manager<Shipbuilder>.Instance.shipGrid;

    private ShipGridCell MouseCell {
        get {
            return _mouseCell;
        }
        // Clears the hover colours from the cell being left and highlights the new one only if it
        // is visible. Setting the same cell is ignored.
        set {
            if (_mouseCell != value) {
                if (_mouseCell != null) {
                    if (_mouseCell.Visible) {
                        _mouseCell.Outline = Color.clear;
                    } else {
                        _mouseCell.Outline = Color.clear;
                    }
                    _mouseCell.Glow = Color.clear;
                }
                if (value != null && value.Visible) {
                    value.Outline = hoverOutline;
                    value.Glow = hoverGlow;
                }
                _mouseCell = value;
            }
        }
    }

    public override void Open() {
        base.Open();
        blueprintPanel.Shipyard = this;
        RefreshModuleList();
        moduleInfo.ShowDefault();
        // Clears any build choice left from a previous visit; the setter also updates the info
        // panel and the grid.
        BuildSelection = null;
        Refresh();
        errorMessage.ShowRandomTip();
        // Must come after base.Open so the stat snapshot is taken while the ship is known.
        startMaxCrew = Ship.Stats.GetStatValue(Stat.MAX_CREW);
    }

    public override void Close() {
        // If building or recycling changed MAX_CREW, the crew count is reset to the new maximum,
        // whether it rose or fell.
        if (startMaxCrew != Ship.Stats.GetStatValue(Stat.MAX_CREW)) {
            Ship.Commodities.SetCurrent(Commodity.CREW, Ship.Stats.GetStatValue(Stat.MAX_CREW));
        }
        base.Close();
    }

    /// <summary>
    /// Returns the player's stock plus the full refund value of every module on the player ship.
    /// For example, with 5 metal held and two modules costing 3 metal each, metal totals 11. Every
    /// Commodity key is seeded first, so the += never meets a missing key.
    /// </summary>
    public Dictionary<Commodity, int> GetPlayerTotalResources() {
        Dictionary<Commodity, int> totals = new Dictionary<Commodity, int>();
        foreach (Commodity value in Enum.GetValues(typeof(Commodity))) {
            totals[value] = Player.GetResourceQty(value);
        }
        foreach (ShipModule module in Player.PlayerShip.Modules) {
            foreach (CommodityQuantity item in module.buildCost) {
                totals[item.commodity] += item.quantity;
            }
        }
        return totals;
    }

    /// <summary>
    /// A module with an empty buildCost always passes. Each commodity is checked on its own against
    /// the current stock.
    /// </summary>
    public bool PlayerHasBuildResources(ShipModule module) {
        foreach (CommodityQuantity item in module.buildCost) {
            if (Player.GetResourceQty(item.commodity) < item.quantity) {
                return false;
            }
        }
        return true;
    }

    public void OpenBlueprints() {
        blueprintPanel.Open();
    }

    /// <summary>
    /// Refunds every current module first, so the blueprint is paid for out of stock plus the old
    /// ship's value. Costs are subtracted straight from that stock before the ship is rebuilt.
    /// </summary>
    public void BuildBlueprint(ShipBlueprint blueprint) {
        foreach (ShipModule module in Ship.Modules) {
            RecoverResources(module);
        }
        foreach (ModuleData moduleDatum in blueprint.moduleData) {
            ShipModule prefab = Shipbuilder.GetPrefab(moduleDatum.prefabName);
            foreach (CommodityQuantity item in prefab.buildCost) {
                Player.SetResourceQty(item.commodity, Player.GetResourceQty(item.commodity) - item.quantity);
            }
        }
        Shipbuilder.BuildShipFromBlueprint(Ship, blueprint);
        Refresh();
    }

    /// <summary>
    /// Lists the shortfall per commodity. For example, a cost of 10 with 4 held yields an entry of
    /// 6. An empty list means the module is affordable.
    /// </summary>
    private List<CommodityQuantity> MissingResources(ShipModule module) {
        List<CommodityQuantity> list = new List<CommodityQuantity>();
        foreach (CommodityQuantity item in module.buildCost) {
            if (Player.GetResourceQty(item.commodity) < item.quantity) {
                list.Add(new CommodityQuantity { commodity = item.commodity,
                        quantity = item.quantity - Player.GetResourceQty(item.commodity)
                    });
            }
        }
        return list;
    }

    private void Update() {
        // Input is only handled while the shipyard's own modal dialogue is the current one, so
        // dialogues opened over it take input.
        if (!IsOpen) { return; }
        if (Ship == null) {
            Debug.LogWarning("Shipyard expected ship to exist");
            return;
        }
        if(MetaUIManager.CurrentModalDialogue != Manager<GameUIManager>.Instance.stationScreen.ModalDialogue) {
            return;
        }
        if (InputController.InputType == InputController.InputDevice.MouseKeyboard) {
            ShipGridCell targetCell = null;
            // The loop keeps the component from the last hit only. If that collider has no
            // ShipGridCell, the hovered cell becomes null even when an earlier hit had one.
            foreach (RaycastHit Target in cameraTexture.MouseTargets) {
                targetCell = Target.collider.GetComponent<ShipGridCell>();
            }
            MouseCell = targetCell;

            Vector3 viewPortPosition = cameraTexture.MousePosition;
            Vector3 WorldPosition = cameraTexture.sourceCamera.ViewportToWorldPoint(viewPortPosition);
            // The ship light follows the pointer at a fixed height above the grid.
            WorldPosition.y = 3f;
            Manager<Shipbuilder>.Instance.shipLight.transform.position = WorldPosition;
            UpdateCamera();
            if (Input.GetMouseButtonDown(0)) {
                // Clicking off the grid returns before the Delete and debug rotation checks for
                // this frame.
                if (MouseCell == null) {
                    return;
                }
                SelectedShipModule = Ship.GetModuleAt(MouseCell.Coordinates);
                // A left click on an empty cell builds the current selection; a click on an
                // occupied cell only selects that module.
                if (SelectedShipModule == null && BuildSelection != null) {
                    TryBuildModule(MouseCell.Coordinates);
                }
                if (SelectedShipModule != null) {
                    moduleInfo.ShowInstanceDetails(SelectedShipModule);
                }
                RefreshGrid();
            } else if (Input.GetMouseButtonDown(1)) {
                if (MouseCell == null) {
                    return;
                }
                SelectedShipModule = Ship.GetModuleAt(MouseCell.Coordinates);
                if (SelectedShipModule != null) {
                    RecycleModule(SelectedShipModule);
                }
            }
            if (Input.GetKeyDown(KeyCode.Delete) && SelectedShipModule != null) {
                RecycleModule(SelectedShipModule);
            }
            if (!Debug.isDebugBuild) {
                return;
            }
            if (Input.GetKeyDown(KeyCode.LeftBracket) && SelectedShipModule != null) {
                // Debug builds only: turns the selected module by one hex side, 60 degrees.
                SelectedShipModule.Rotation -= 60;
            }
            if (Input.GetKeyDown(KeyCode.RightBracket) && SelectedShipModule != null) {
                SelectedShipModule.Rotation += 60;
            }
        } else {
            UpdateControllerInput();
        }
    }

    private void UpdateControllerInput() {
        // The gamepad cursor starts at the grid origin when no cell is hovered yet.
        if (MouseCell == null) {
            MouseCell = Manager<Shipbuilder>.Instance.shipGrid.GetCell(0, 0);
        }
        // Allows at most one step per 0.2 seconds of unscaled time. While the stick rests, the
        // timer keeps counting, so the first push after a pause moves at once.
        if (virtualMouseTimer > 0.2f) {
            float horizontal = Input.GetAxis("Right Stick X Axis");
            // The Y axis is negated, so pushing the stick up gives a positive angle.
            float vertical = -Input.GetAxis("Right Stick Y Axis");
            if (Mathf.Abs(horizontal) > 0.1f || Mathf.Abs(vertical) > 0.1f) {
                int axialX = MouseCell.Coordinates.axialX;
                int axialY = MouseCell.Coordinates.axialY;
                int cubicX = MouseCell.Coordinates.cubicX;
                int cubicY = MouseCell.Coordinates.cubicY;
                int cubicZ = MouseCell.Coordinates.cubicZ;
                // Converts radians to degrees (57.3 is about 180/π). The angle picks one of six
                // hex directions in 60-degree sectors. For example, 30° moves to cubic (x+1, y−1).
                // At exactly 60°, 120° or −60° no branch matches, so the cursor stays put but the
                // timer still resets.
                float angle = Mathf.Atan2(vertical, horizontal) * 57.3f;
                ShipGridCell previousCell = MouseCell;
                if (angle > 0f && angle < 60f) {
                    cubicX++;
                    cubicY--;
                } else if (angle > 60f && angle < 120f) {
                    cubicY--;
                    cubicZ++;
                } else if (angle > 120f) {
                    cubicX--;
                    cubicZ++;
                } else if (angle <= 0f && angle > -60f) {
                    cubicX++;
                    cubicZ--;
                } else if (angle < -60f && angle > -120f) {
                    cubicY++;
                    cubicZ--;
                } else if (angle <= -120f) {
                    cubicX--;
                    cubicY++;
                }
                HexCoordinates cell = new HexCoordinates(cubicX, cubicY, cubicZ);
                MouseCell = Manager<Shipbuilder>.Instance.shipGrid.GetCell(cell);
                // Stepping off the grid leaves MouseCell null, and the next frame restarts the
                // cursor at the origin.
                if (MouseCell != null) {
                    SelectedShipModule = Ship.GetModuleAt(MouseCell.Coordinates);
                    if (SelectedShipModule != null) {
                        moduleInfo.ShowInstanceDetails(SelectedShipModule);
                    }
                }
                virtualMouseTimer = 0f;
            }
        } else {
            virtualMouseTimer += Time.unscaledDeltaTime;
        }
        // Triggers are read as held axes, so holding one repeats the action every frame. Repeated
        // builds stop because the cell is then occupied, and repeated recycles stop because of the
        // removed flag.
        if (Input.GetAxis("Right Trigger") != 0f && MouseCell != null) {
            SelectedShipModule = Ship.GetModuleAt(MouseCell.Coordinates);
            if (SelectedShipModule == null && BuildSelection != null) {
                TryBuildModule(MouseCell.Coordinates);
            }
            RefreshGrid();
        }
        if (Input.GetAxis("Left Trigger") != 0f && SelectedShipModule != null) {
            RecycleModule(SelectedShipModule);
        }
        // Re-applies the hover colours each frame because RefreshGrid clears every cell's outline
        // and glow.
        if (MouseCell != null && MouseCell.Visible) {
            MouseCell.Outline = hoverOutline;
            MouseCell.Glow = hoverGlow;
        }
    }

    /// <summary>
    /// Finds the grid cell nearest to a world point among colliders within a radius of 1. It
    /// returns null when nothing with a ShipGridCell overlaps the point.
    /// </summary>
    private ShipGridCell GetCellAt(Vector3 coord) {
        ShipGridCell result = null;
        int hitCount = Physics.OverlapSphereNonAlloc(coord, 1f, colliderCache);
        if (hitCount == 0) {
            Debug.Log("Nothing at " + coord);
        }
        float closestDistance = float.MaxValue;
        for (int i = 0; i < hitCount; i++) {
            ShipGridCell cell = colliderCache[i].GetComponent<ShipGridCell>();
            if (cell) {
                float distance = Vector3.Distance(coord, cell.transform.position);
                if (distance < closestDistance) {
                    result = cell;
                    closestDistance = distance;
                }
            }
        }
        return result;
    }

    private void Refresh() {
        // Updates the stats panel first, then redraws the grid for the current ship.
        shipStats.Refresh();
        Dictionary<Commodity, int> dictionary = new Dictionary<Commodity, int>();
        foreach (ShipModule module in Ship.Modules) {
            foreach (CommodityQuantity item in module.buildCost) {
                if (!dictionary.ContainsKey(item.commodity)) {
                    dictionary[item.commodity] = 0;
                }
                dictionary[item.commodity] += item.quantity;
            }
        }
        RefreshGrid();
    }

    private BuildError CanBuildAt(ShipModule module, HexCoordinates coord) {
        // An occupied cell is rejected even for a team holding the "_DEV_CHEAT" tech, which skips
        // every later rule.
        if (Ship.HasModuleAt(coord)) {
            return BuildError.SLOT_FULL;
        }
        if (Player.Team.HasTech("_DEV_CHEAT")) {
            return BuildError.NONE;
        }
        // For example, a ship of size 10 with a MAX_SHIP_SIZE of 11 cannot take a module of size
        // 2.
        if (Ship.Size + module.Size > Ship.Stats.GetStatValue(Stat.MAX_SHIP_SIZE)) {
            return BuildError.MAX_SIZE;
        }
        // Engines and hoppers must have the lowest axialY in their column. An engine at axialY 2
        // is refused if any module already sits in that column at axialY 1 or lower.
        if (module is EngineModule) {
            foreach (ShipModule existing in Ship.Modules) {
                if (existing.coordinates.axialX == coord.axialX && existing.coordinates.axialY < coord.axialY) {
                    return BuildError.ENGINES_BLOCKED;
                }
            }
        }
        if (module is HopperModule) {
            foreach (ShipModule existing in Ship.Modules) {
                if (existing.coordinates.axialX == coord.axialX && existing.coordinates.axialY < coord.axialY) {
                    return BuildError.HOPPER_BLOCKED;
                }
            }
        }
        // Missiles, axial guns and drone launchers must have the highest axialY in their column.
        if (module is MissileModule) {
            foreach (ShipModule existing in Ship.Modules) {
                if (existing.coordinates.axialX == coord.axialX && existing.coordinates.axialY > coord.axialY) {
                    return BuildError.MISSILES_BLOCKED;
                }
            }
        }
        if (module is AxialModule) {
            foreach (ShipModule existing in Ship.Modules) {
                if (existing.coordinates.axialX == coord.axialX && existing.coordinates.axialY > coord.axialY) {
                    return BuildError.AXIAL_BLOCKED;
                }
            }
        }
        if (module is PlayerDroneModule) {
            foreach (ShipModule existing in Ship.Modules) {
                if (existing.coordinates.axialX == coord.axialX && existing.coordinates.axialY > coord.axialY) {
                    return BuildError.LAUNCHER_BLOCKED;
                }
            }
        }
        // A habitat is refused if any neighbour lies outside its own axialX column, so its sides
        // must stay empty.
        if (module is CrewModule) {
            List<ShipModule> neighbors = Shipbuilder.GetNeighbors(Ship, coord);
            foreach (ShipModule neighbor in neighbors) {
                if (neighbor.coordinates.axialX != coord.axialX) {
                    return BuildError.HABITAT_BLOCKED;
                }
            }
        }
        // Limits are enforced only for survey, hopper and axial modules, by counting the matching
        // group on the ship.
        if (module.MaxInstalled > 0) {
            if (module is SurveyModule && Ship.Surveyor.ModuleCount >= module.MaxInstalled) {
                return BuildError.INSTALLED_LIMIT;
            }
            if (module is HopperModule && Ship.Hopper.ModuleCount >= module.MaxInstalled) {
                return BuildError.INSTALLED_LIMIT;
            }
            if (module is AxialModule && Ship.Axial.ModuleCount >= module.MaxInstalled) {
                return BuildError.INSTALLED_LIMIT;
            }
        }
        // Checks that the new module does not break a rule held by a module already placed. It
        // returns the first conflict found in Ship.Modules order, so with several conflicts only
        // one error is reported.
        foreach (ShipModule existing in Ship.Modules) {
            if (existing is EngineModule && coord.axialX == existing.coordinates.axialX && coord.axialY < existing.coordinates.axialY) {
                return BuildError.BLOCKS_ENGINES;
            }
            if (existing is HopperModule && coord.axialX == existing.coordinates.axialX && coord.axialY < existing.coordinates.axialY) {
                return BuildError.BLOCKS_HOPPER;
            }
            if (existing is MissileModule && coord.axialX == existing.coordinates.axialX && coord.axialY > existing.coordinates.axialY) {
                return BuildError.BLOCKS_MISSILES;
            }
            if (existing is AxialModule && coord.axialX == existing.coordinates.axialX && coord.axialY > existing.coordinates.axialY) {
                return BuildError.BLOCKS_AXIAL;
            }
            if (existing is PlayerDroneModule && coord.axialX == existing.coordinates.axialX && coord.axialY > existing.coordinates.axialY) {
                return BuildError.BLOCKS_LAUNCHER;
            }
            if (existing is CrewModule) {
                int distance = coord.Distance(existing.coordinates);
                // Any cell next to a habitat but in another column is off limits, whatever the new
                // module's type.
                if (distance == 1 && coord.axialX != existing.coordinates.axialX) {
                    return BuildError.BLOCKS_HABITAT;
                }
            }
        }
        return BuildError.NONE;
    }

    private void TryBuildModule(HexCoordinates coord) {
        // The order matters: occupancy, then selection, connection, cost and placement. This means
        // a module the player cannot afford reports the shortfall before any placement error.
        if (Ship.GetModuleAt(coord) != null) {
            return;
        }
        if (BuildSelection == null) {
            return;
        }
        List<ShipModule> neighbors = Shipbuilder.GetNeighbors(Ship, coord);
        // A module must touch at least one existing module unless the cheat tech is held.
        if (neighbors.Count == 0 && !Player.Team.HasTech("_DEV_CHEAT")) {
            return;
        }
        List<CommodityQuantity> missing = MissingResources(BuildSelection);
        if (missing.Count > 0) {
            // The message names at most the first two missing commodities.
            string text = "Need more " + GameUIManager.GetCommodityName(missing[0].commodity);
            if (missing.Count > 1) {
                text = text + " and " + GameUIManager.GetCommodityName(missing[1].commodity);
            }
            errorMessage.ShowError(text, 2f);
            return;
        }
        BuildError buildError = CanBuildAt(BuildSelection, coord);
        if (buildError == BuildError.MAX_SIZE) {
            errorMessage.ShowError("Current max ship size is " + Ship.Stats.GetStatValue(Stat.MAX_SHIP_SIZE), 2.5f);
        } else if (buildError == BuildError.ENGINES_BLOCKED) {
            errorMessage.ShowError("Engines must be behind all other modules", 2.5f);
        } else if (buildError == BuildError.BLOCKS_ENGINES) {
            errorMessage.ShowError("Modules cannot be placed behind engines", 2.5f);
        } else if (buildError == BuildError.MISSILES_BLOCKED) {
            errorMessage.ShowError("Missiles must be placed in front of all other modules", 2.5f);
        } else if (buildError == BuildError.BLOCKS_MISSILES) {
            errorMessage.ShowError("Modules cannot be placed in front of missiles", 2.5f);
        } else if (buildError == BuildError.AXIAL_BLOCKED) {
            errorMessage.ShowError("Axial gun must be placed in front of all other modules", 2.5f);
        } else if (buildError == BuildError.BLOCKS_AXIAL) {
            errorMessage.ShowError("Modules cannot be placed in front of axial gun", 2.5f);
        } else if (buildError == BuildError.LAUNCHER_BLOCKED) {
            errorMessage.ShowError("Drone launcher must be placed in front of all other modules", 2.5f);
        } else if (buildError == BuildError.BLOCKS_LAUNCHER) {
            errorMessage.ShowError("Modules cannot be placed in front of drone launcher", 2.5f);
        } else if (buildError == BuildError.HABITAT_BLOCKED) {
            errorMessage.ShowError("Habitat module rings needs space on either side", 2.5f);
        } else if (buildError == BuildError.BLOCKS_HABITAT) {
            errorMessage.ShowError("Modules cannot be placed directly beside habitat modules", 2.5f);
        } else if (buildError == BuildError.HOPPER_BLOCKED) {
            errorMessage.ShowError("Hopper must be behind all other modules", 2.5f);
        } else if (buildError == BuildError.BLOCKS_HOPPER) {
            errorMessage.ShowError("Modules cannot be placed behind hopper", 2.5f);
        } else if (buildError == BuildError.INSTALLED_LIMIT) {
            errorMessage.ShowError("Ship already has " + BuildSelection.moduleName + " installed, limit " + BuildSelection.MaxInstalled, 2.5f);
        }
        // An error is shown above, but the build is cancelled on every error code except NONE.
        if (buildError != BuildError.NONE) {
            return;
        }
        ShipModule shipModule = Shipbuilder.BuildModule(Ship, BuildSelection.name, MouseCell.Coordinates);
        ModuleBuildEffect moduleBuildEffect = UnityEngine.Object.Instantiate(buildEffectPrefab);
        moduleBuildEffect.buildTarget = ShipGrid.GetCell(coord);
        moduleBuildEffect.moduleInstance = shipModule;
        // The cost is charged after the module is built, using the selection's prefab costs.
        foreach (CommodityQuantity item in BuildSelection.buildCost) {
            Player.SetResourceQty(item.commodity, Player.GetResourceQty(item.commodity) - item.quantity);
        }
        SelectedShipModule = shipModule;
        // Rebuilds the ship's derived data and health before Refresh redraws the stats and grid.
        Ship.RefreshBuild();
        Ship.RefreshTotalHealth();
        Refresh();
    }

    public void RecycleModule(ShipModule module) {
        // The command module stays on the ship unless the cheat tech is held.
        if (module is CommandModule && !Player.Team.HasTech("_DEV_CHEAT")) {
            errorMessage.ShowError("Bridge cannot be recycled", 3f);
            return;
        }
        // A module already marked removed is skipped, which stops a held trigger from refunding it
        // twice.
        if (module.removed) {
            return;
        }
        Ship.RemoveModule(SelectedShipModule);
        ModuleRecycleEffect moduleRecycleEffect = UnityEngine.Object.Instantiate(recycleEffectPrefab);
        moduleRecycleEffect.moduleInstance = SelectedShipModule;
        RecoverResources(SelectedShipModule);
        // Modules no longer connected after the removal are recycled too. Their effects are
        // staggered by 0.2 seconds each, so the first orphan starts at 0.2 seconds and the second
        // at 0.4 seconds.
        ICollection<ShipModule> orphans = Shipbuilder.FindOrphans(Ship);
        float delay = 0f;
        foreach (ShipModule item in orphans) {
            delay += 0.2f;
            Ship.RemoveModule(item);
            RecoverResources(item);
            moduleRecycleEffect = UnityEngine.Object.Instantiate(recycleEffectPrefab);
            moduleRecycleEffect.moduleInstance = item;
            moduleRecycleEffect.startDelay = delay;
        }
        Ship.RefreshBuild();
        Ship.RefreshTotalHealth();
        Refresh();
    }

    /// <summary>
    /// Adds a module's full buildCost back to the player. A null module only logs a warning.
    /// </summary>
    private void RecoverResources(ShipModule module) {
        if (module == null) {
            Debug.LogWarning("Module was null");
        } else {
            foreach (CommodityQuantity item in module.buildCost) {
                int quantity = Player.GetResourceQty(item.commodity);
                quantity += item.quantity;
                Player.SetResourceQty(item.commodity, quantity);
            }
        }
    }

    private void UpdateCamera() {
        if (!(Ship == null)) {
            // Zooms to the ship's radius plus a 1.5 margin, never below 7. A radius of 4 gives 7
            // and a radius of 8 gives 9.5.
            float target = Ship.Radius + 1.5f;
            if (target < 7f) {
                target = 7f;
            }
            // Moving a fraction of the gap each frame, proportional to unscaled time, eases the
            // zoom toward the target even while game time is paused.
            Manager<Shipbuilder>.Instance.shipCamera.orthographicSize = Mathf.Lerp(Manager<Shipbuilder>.Instance.shipCamera.orthographicSize, target, Time.unscaledDeltaTime * 2f);
        }
    }

    private void RefreshModuleList() {
        // Clears the old entries before rebuilding. Unity's Destroy takes effect at the end of the
        // frame.
        foreach (Transform item in moduleListContainer) {
            Destroy(item.gameObject);
        }
        foreach (ShipModule module in Shipbuilder.AllModules) {
            // A module is listed if it has no tech prerequisite, the team holds the cheat tech, or
            // the team has researched the prerequisite.
            if (!(module.techPrerequisite != null) || Player.Team.HasTech("_DEV_CHEAT") || Player.Team.HasTech(module.techPrerequisite.name)) {
                ModuleSelection moduleSelection = UnityEngine.Object.Instantiate(moduleSelectionPrefab);
                moduleSelection.transform.SetParent(moduleListContainer, false);
                moduleSelection.Module = module;
                moduleSelection.shipyard = this;
            }
        }
    }

    /// <summary>
    /// Scrolls the list just far enough to show the whole selection. With content y at 100 (view
    /// top −100) and a 300-high viewport (bottom −400), an entry at y −50 moves content to 50. An
    /// entry at −420 with height 40 moves it to 160.
    /// </summary>
    public void ScrollModuleListToSelection(RectTransform selection) {
        float width = this.moduleListScrollRect.content.rect.width;
        float height = this.moduleListScrollRect.content.rect.height;
        float viewTop = -this.moduleListScrollRect.content.anchoredPosition.y;
        float viewBottom = viewTop - this.moduleListScrollRect.viewport.rect.height;
        Vector2 anchoredPosition = this.moduleListScrollRect.content.anchoredPosition;
        float overTop = selection.anchoredPosition.y - viewTop;
        if (overTop > 0f)
        {
            anchoredPosition.y -= overTop;
        }
        float underBottom = selection.anchoredPosition.y - selection.rect.height - viewBottom;
        if (underBottom < 0f)
        {
            anchoredPosition.y -= underBottom;
        }
        this.moduleListScrollRect.content.anchoredPosition = anchoredPosition;
    }

    private void RefreshGrid() {
        // Resets every cell to visible and uncoloured, which also removes any hover highlight.
        foreach (ShipGridCell cell in Manager<Shipbuilder>.Instance.shipGrid.AllCells) {
            cell.Outline = Color.clear;
            cell.Glow = Color.clear;
            cell.Fill = Color.clear;
            cell.Visible = true;
        }
        if (!(Ship != null)) {
            return;
        }
        foreach (ShipModule module in Ship.Modules) {
            // Only cells next to an existing module are tested. Occupied neighbours get SLOT_FULL
            // and stay clear, so only legal empty spots are filled.
            foreach (HexCoordinates neighbor in ShipGrid.GetNeighbors(module.coordinates)) {
                ShipGridCell cell = ShipGrid.GetCell(neighbor);
                if (BuildSelection != null && CanBuildAt(BuildSelection, neighbor) == BuildError.NONE) {
                    cell.Visible = true;
                    cell.Fill = legalBuildFill;
                } else {
                    cell.Visible = true;
                    cell.Fill = Color.clear;
                }
            }
        }
    }
}
