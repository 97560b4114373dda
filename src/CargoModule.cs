/*
 * Subclasses StatModule without adding or overriding any members.
 */
using UnityEngine;

public class CargoModule : StatModule {
}
