/// <summary>
/// Player actions that InputMapper binds to keys. Bindings are saved in the options
/// (OptionsManager.PlayerInputs), so each member keeps its number.
/// </summary>
public enum InputAction
{
    // Flight
    FORWARD = 1,
    LEFT = 2,
    RIGHT = 3,
    TURBO_TOGGLE = 4,
    CRUISE_TOGGLE = 5,
    HOPPER = 6,
    SHIELDS = 7,

    // Weapons and targets
    FIRE_SECONDARY = 10,
    CYCLE_SECONDARY = 11,
    CYCLE_TARGET_UP = 12,

    // Interaction and screens
    INTERACT = 20,
    BACK = 21,
    MAP_TOGGLE = 22,
    SHIP_INFO = 23,
    TOGGLE_UI = 24,
    ZOOM_IN = 25,
    ZOOM_OUT = 26,

    // Saves
    QUICK_SAVE = 30,
    QUICK_LOAD = 31,
}
