/*
 * A map icon for a star. Assigning a star, or loading one from saved data, scales the visual,
 * tints it with the star's map color at the icon's alpha and builds the map tip from the star's
 * text.
 */
using System;
using UnityEngine;

public class StarIcon : MapIcon
{
	private Star star;

	[NonSerialized]
	private MapTipData _mapTip;
	public float scale = 50;
	
	public override PersistentObject Persistent {
		get
		{
			return star;
		}
		set {
			// A value that is not a Star is only logged, and the previously assigned star is kept.
			if (value is Star)
			{
				star = (Star)value;
				InitFromPrefab(star);
			}
			else
			{
				Debug.LogError(value + " was not a star");
			}
		}
	}
	
	public override MapTipData MapTipData {
		get
		{
			return _mapTip;
		}
	}
	
	public override void LoadFromData(SuperCoordinates sectorCoord, PersistentData data, PersistentObject prefab)
	{
		base.LoadFromData(sectorCoord, data, prefab);
		Star star = (Star)prefab;
		InitFromPrefab(star);
	}
	
	private void InitFromPrefab(Star star)
	{
		float s = scale / SuperCoordinates.SECTOR_SIZE;
		visual.transform.localScale = new Vector3(s,s,s);
		
		Color c = star.mapTint;

		c.a = alpha;
		visual.GetComponent<Renderer>().material.SetColor("_TintColor", c);

		_mapTip = new MapTipData();
		_mapTip.text = star.MapTip;
	}
}
