/*
 * Concrete map icon that adds nothing to the MapIcon base behaviour.
 */
using UnityEngine;

public class HiddenMapIcon : MapIcon
{
	
}
