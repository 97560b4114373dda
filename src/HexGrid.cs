/*
 * A generic hex grid of MonoBehaviour cells, stored by HexCoordinates. Init runs on Awake or on
 * the first accessor call. It resets the neighbor cache and calls CreateCells, which subclasses
 * override to place cells through AddCellAt. GetNeighbors lists the existing adjacent cells and
 * caches that list per coordinate. FloodFill runs a breadth-first search over those neighbors, and
 * IsReachable checks whether the search from start reaches end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HexGrid<T> : MonoBehaviour where T : MonoBehaviour, IHexCell
{
    public T cellPrefab;

    /// <summary>
    /// Not serialized, so every loaded instance starts uninitialized and builds its cells again.
    /// </summary>
    [System.NonSerialized]
    bool initialized = false;

    public float verticalSpacing = 1;
    public float horizontalSpacing = 1;

    protected Dictionary<HexCoordinates, T> _cellLookup = new Dictionary<HexCoordinates, T>();

    [System.NonSerialized]
    Dictionary<HexCoordinates, List<HexCoordinates>> _neighborCache = new Dictionary<HexCoordinates, List<HexCoordinates>>();

    /// <summary>
    /// Cubic offsets. Each one sums to zero and moves to one of the six adjacent hexes.
    /// </summary>
    static HexCoordinates[] neighborDirs = new HexCoordinates[] {
        // counterclockwise from s
        new HexCoordinates(1,-1,0),
        new HexCoordinates(1,0,-1),
        new HexCoordinates(0,1,-1),
        new HexCoordinates(-1,1,0),
        new HexCoordinates(-1,0,1),
        new HexCoordinates(0,-1,1)
    };
    
    public delegate bool HexTest(HexCoordinates coord);

    public List<T> AllCells
    {
        get {
            if (!initialized)
            {
                Init();
            }
            // Returns a new list, so callers can change it without changing the lookup.
            return new List<T>(_cellLookup.Values);
        }
    }
    
    void Awake()
    {
        if (!initialized)
        {
            Init();
        }
    }
    
    public T GetCell(int x, int y)
    {
        if (!initialized)
        {
            Init();
        }
        var coord = new HexCoordinates(x, y);
        if (_cellLookup.ContainsKey(coord))
        {
            return _cellLookup[coord];
        }
        return null;
    }

    public T GetCell(HexCoordinates coord)
    {
        if (!initialized)
        {
            Init();
        }
        if (_cellLookup.ContainsKey(coord))
        {
            return _cellLookup[coord];
        }
        return null;
    }

    public List<HexCoordinates> GetNeighbors(HexCoordinates coord)
    {
        if (!initialized)
        {
            Init();
        }
        // A cached list holds only the cells that existed when that coordinate was first queried.
        if (_neighborCache.ContainsKey(coord)) {
            return _neighborCache[coord];
        }

        var neighborCoords = new List<HexCoordinates>();

        for (int i = 0; i < neighborDirs.Length; i++)
        {
            var neighborCoord = coord + neighborDirs[i];
            // Only existing cells are included, so edge cells and cells beside gaps have fewer
            // than six neighbors.
            if (_cellLookup.ContainsKey(neighborCoord))
            {
                neighborCoords.Add(neighborCoord);
            }
        }

        _neighborCache[coord] = neighborCoords;
        return neighborCoords;
    }

    public virtual void CreateCells()
    {
        if (cellPrefab == null)
        {
            Debug.LogWarning("No cell prefab");
            return;
        }

        // The default grid is 7×7, giving 49 cells.
        for (int y = -3; y <= 3; y++)
        {
            for (int x = -3; x <= 3; x++)
            {
                AddCellAt(x, y);
            }
        }
    }

    /// <summary>
    /// Gets the offset position based on the grid position.
    /// </summary>
    public Vector3 GetCellPosition(HexCoordinates coord)
    {
        float hOffset = coord.axialX * horizontalSpacing;
        // Odd columns are shifted up by half a row. C# % returns -1 for negative odd numbers, so
        // those columns shift too. Example: axialX 1, axialY 2 and spacings of 1 give (1, 0, 2.5).
        float vOffset = coord.axialY * verticalSpacing + (coord.axialX % 2 != 0 ? verticalSpacing / 2 : 0);
        return new Vector3(hOffset, 0, vOffset);
    }

    protected virtual T AddCellAt(int x, int y)
    {
        var coord = new HexCoordinates(x, y);
        if (_cellLookup.ContainsKey(coord))
        {
            // A duplicate is skipped, and the method returns null.
            Debug.LogWarning("Already a cell at " + x + "," + y);
            return null;
        }

        var cell = Instantiate(cellPrefab);

        cell.transform.parent = transform;
        cell.Coordinates = coord;
        // The parent is set first, so localPosition is relative to the grid.
        cell.transform.localPosition = GetCellPosition(coord);

        _cellLookup[coord] = cell;

        return cell;
    }

    public bool IsReachable(HexCoordinates start, HexCoordinates end, HexTest hexPassable)
    {
        if (!initialized)
        {
            Init();
        }

        var visited = new HashSet<HexCoordinates>();
        FloodFill(start, visited, hexPassable);

        // If start fails the test, visited stays empty, so the result is false even when start
        // equals end.
        if (visited.Contains(end))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Coordinates already in the caller's visited set are never entered. Cells are marked on
    /// enqueue, so each is queued at most once.
    /// </summary>
    public virtual void FloodFill(HexCoordinates start, HashSet<HexCoordinates> visited, HexTest hexTest = null)
    {
        if (!initialized)
        {
            Init();
        }
        
        var queue = new Queue<HexCoordinates>();

        if (hexTest == null || hexTest(start))
        {
            queue.Enqueue(start);
            visited.Add(start);
        }

        while (queue.Count > 0)
        {
            var next = queue.Dequeue();
            var neighbors = GetNeighbors(next);
            foreach (var n in neighbors)
            {
                if (!visited.Contains(n))
                {
                    if (hexTest == null || hexTest(n))
                    {
                        visited.Add(n);
                        queue.Enqueue(n);
                    }
                }
            }
        }
    }

    void Init()
    {
        _neighborCache = new Dictionary<HexCoordinates, List<HexCoordinates>>();
        // The flag is set before CreateCells, so any accessor called during cell creation does not
        // run Init again.
        initialized = true;
        CreateCells();
    }
}
