/*
 * Plain text-and-sprite pair; MapIcon's MapTipData returns null by default.
 */
using UnityEngine;

public class MapTipData
{
	public string text;
	public Sprite image;
}
