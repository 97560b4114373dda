using System;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Splits a position into an integer sector (uX, uZ) and a local offset in km from that sector's
/// centre, so map-wide positions keep float precision.
/// </summary>
[Serializable]
public class SuperCoordinates
{
	// 1 unit = 1km
	public const float SECTOR_SIZE = 4000f;
	public const float EDGE_BUFFER = 1f;

	public string universe;

	// supercoordinate relative to sector map
	public int uX;
	public int uZ;

	// within single sector, a coordinate from -2000 to 2000, buffered by 1km
	public float localX;
	public float localZ;

	public SuperCoordinates() {
		// default constructor - does not let you set continuous uX or uZ, always starts at 0.0 local position
	}

	public SuperCoordinates(SuperCoordinates original) {
		this.universe = original.universe;
		this.uX = original.uX;
		this.uZ = original.uZ;
		this.localX = original.localX;
		this.localZ = original.localZ;
	}

	public SuperCoordinates(string universe, int ux, int uz, float x, float z) {
		this.universe = universe;
		this.uX = ux;
		this.uZ = uz;
		this.localX = x;
		this.localZ = z;
	}

	public static SuperCoordinates FromSectorId(string sectorId) {
		// Parse sector coordinates from an ID
		var coords = new SuperCoordinates();

		// Expected form is "sector_<universe>_<x>_<z>"; a non-numeric x or z makes Int32.Parse
		// throw rather than warn.
		var parts = sectorId.Split('_');

		// first element is for a sector coordinate - ignored
		if(parts.Length > 1) {
			// Universe is lower-cased here, but GetSectorId writes it back unchanged, so round
			// trips only match for lower-case names.
			coords.universe = parts[1].ToLower();
		}

		if (parts.Length > 3) {
			coords.uX = Int32.Parse(parts[2]);
			coords.uZ = Int32.Parse(parts[3]);
		}
		else {
			Debug.LogWarning("Not a valid SuperCoordinate sectorId: " + sectorId);
		}

		return coords;
	}

	// From SectorMap coordinates
	public static SuperCoordinates FromMapCoord(Vector3 mapCoord, string universe) {
		// Convert from WorldMap coordinates
		// One unit is one sector.
		var coords = new SuperCoordinates();

		coords.universe = universe;
		// The floor, so a negative map coordinate falls in the sector below it, e.g. -0.25 in -1.
		coords.uX = Mathf.FloorToInt(mapCoord.x);
		coords.uZ = Mathf.FloorToInt(mapCoord.z);

		// Map units are sectors with the centre at +0.5, e.g. map x 3.75 gives uX 3 and localX
		// (0.75 - 0.5) * 4000 = 1000.
		coords.localX = (mapCoord.x - coords.uX - 0.5f) * SECTOR_SIZE;
		coords.localZ = (mapCoord.z - coords.uZ - 0.5f) * SECTOR_SIZE;

		return coords;
	}

	// Normalize coordinates, such that the local coordinates are roughly within (-2000, 2000)
	public static SuperCoordinates Normalized(SuperCoordinates super) {
		// Rounding moves whole sectors off the local offset, e.g. localX 5000 gives dx 1, leaving
		// localX 1000 in the next sector.
		int dx = (int) Mathf.Round(super.localX / SuperCoordinates.SECTOR_SIZE);
		int dz = (int) Mathf.Round(super.localZ / SuperCoordinates.SECTOR_SIZE);

		float x = super.localX - dx * SuperCoordinates.SECTOR_SIZE;
		float z = super.localZ - dz * SuperCoordinates.SECTOR_SIZE;

		return new SuperCoordinates {
			universe = super.universe,
			uX = super.uX + dx,
			uZ = super.uZ + dz,
			localX = x,
			localZ = z
		};
	}

	/// <summary>
	/// Goes through map coordinates, so positions in different sectors compare directly; the result
	/// is in km, and universe is not checked.
	/// </summary>
	public static float Distance(SuperCoordinates s1, SuperCoordinates s2) {
		return Vector3.Distance(s1.MapCoordinates, s2.MapCoordinates) * SECTOR_SIZE;
	}

	// Local coordinates as a vector
	[JsonIgnore]
	public Vector3 LocalCoordinates {
		get {
			return new Vector3(localX, 0f, localZ);
		}
	}

	// Map coordinates as a vector
	[JsonIgnore]
	public Vector3 MapCoordinates {
		get {
			// Inverse of FromMapCoord: local 0 sits at the sector centre, map value uX + 0.5.
			float mapX = uX + (localX / SECTOR_SIZE) + 0.5f;
			float mapZ = uZ + (localZ / SECTOR_SIZE) + 0.5f;
			return new Vector3(mapX, 0f, mapZ);
		}
	}

	// Whether the coordinate is out of bounds of its sector
	[JsonIgnore]
	public bool OutOfSector {
		get {
			// Local offsets may go up to 1 km past the half-width of 2000 before counting as out
			// of sector.
			float EXTENT = SECTOR_SIZE / 2f + EDGE_BUFFER;
			if (localX < -EXTENT) return true;
			if (localX > EXTENT) return true;
			if (localZ < -EXTENT) return true;
			if (localZ > EXTENT) return true;
			return false;
		}
	}

	public string GetSectorId() {
		return "sector_" + universe + "_" + uX + "_" + uZ;
	}

	[JsonIgnore]
	public string DisplayFormat {
		get {
			Vector3 mapPos = this.MapCoordinates;
			return string.Format("{0:#0.00} x {1:#0.00}", mapPos.x, mapPos.z);
		}
	}

	public override string ToString() {
		return GetSectorId() + " " + localX + " x " + localZ;
	}

}
