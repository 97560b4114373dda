using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BranchConnector : MonoBehaviour
{
    public enum Directions
    {
        LEFT,
        RIGHT,
        UP,
        DOWN,
    }

    /// <summary>
    /// Ten pieces of the connector graphic: four stubs, two straight bridges and four corners.
    /// Redraw turns each one on or off.
    /// </summary>
    public Image left,right,up,down,hBridge,vBridge,nw,ne,sw,se;

	private RectTransform _rect;
    /// <summary>
    /// Holds the directions connected so far. Because it is a set, connecting the same direction
    /// twice changes nothing, and nothing here ever removes an entry.
    /// </summary>
    private HashSet<Directions> dirs = new HashSet<Directions>();


	/// <summary>
	/// Looks up the RectTransform on first access and caches it in _rect for later calls.
	/// </summary>
	public RectTransform RectTrans 
	{
		get {
			if(_rect == null)
			{
				_rect = GetComponent<RectTransform>();
			}
			return _rect;
		}
	}

    /// <summary>
    /// Records the direction and redraws at once, so the images match the set after each call. For
    /// example, Connect(LEFT) then Connect(RIGHT) shows left, right and hBridge.
    /// </summary>
    public void Connect(Directions dir)
    {
        dirs.Add(dir);

        Redraw();
    }

    /// <summary>
    /// Destroys each image whose own active flag is off, so only the pieces the last Redraw turned
    /// on remain. activeSelf ignores whether a parent is inactive.
    /// </summary>
    public void Bake()
    {
        if (!left.gameObject.activeSelf)
        {
            DestroyImmediate(left.gameObject);
        }

        if (!right.gameObject.activeSelf)
        {
            DestroyImmediate(right.gameObject);
        }

        if (!up.gameObject.activeSelf)
        {
            DestroyImmediate(up.gameObject);
        }

        if (!down.gameObject.activeSelf)
        {
            DestroyImmediate(down.gameObject);
        }

        if (!hBridge.gameObject.activeSelf)
        {
            DestroyImmediate(hBridge.gameObject);
        }

        if (!vBridge.gameObject.activeSelf)
        {
            DestroyImmediate(vBridge.gameObject);
        }

        if (!nw.gameObject.activeSelf)
        {
            DestroyImmediate(nw.gameObject);
        }

        if (!ne.gameObject.activeSelf)
        {
            DestroyImmediate(ne.gameObject);
        }

        if (!sw.gameObject.activeSelf)
        {
            DestroyImmediate(sw.gameObject);
        }

        if (!se.gameObject.activeSelf)
        {
            DestroyImmediate(se.gameObject);
        }
    }

    /// <summary>
    /// Hides all ten pieces first and then turns on only what the set calls for, so the result
    /// depends only on the current set and not on what was shown before.
    /// </summary>
    public void Redraw()
    {
        left.gameObject.SetActive(false);
        right.gameObject.SetActive(false);
        up.gameObject.SetActive(false);
        down.gameObject.SetActive(false);
        hBridge.gameObject.SetActive(false);
        vBridge.gameObject.SetActive(false);
        nw.gameObject.SetActive(false);
        ne.gameObject.SetActive(false);
        sw.gameObject.SetActive(false);
        se.gameObject.SetActive(false);

        if(dirs.Contains(Directions.LEFT))
        {
            left.gameObject.SetActive(true);
        }
        if (dirs.Contains(Directions.RIGHT))
        {
            right.gameObject.SetActive(true);
        }
        // A straight bridge needs both opposite stubs. For example, LEFT, RIGHT and UP show left,
        // right, hBridge, up, nw and ne, but no vBridge.
        if (dirs.Contains(Directions.RIGHT) && dirs.Contains(Directions.LEFT))
        {
            hBridge.gameObject.SetActive(true);
        }
        if (dirs.Contains(Directions.UP))
        {
            up.gameObject.SetActive(true);
        }
        if (dirs.Contains(Directions.DOWN))
        {
            down.gameObject.SetActive(true);
        }
        if (dirs.Contains(Directions.UP) && dirs.Contains(Directions.DOWN))
        {
            vBridge.gameObject.SetActive(true);
        }

        // A corner appears where two neighbouring stubs meet, e.g. UP and LEFT shows nw.
        if (dirs.Contains(Directions.UP) && dirs.Contains(Directions.LEFT))
        {
            nw.gameObject.SetActive(true);
        }
        if (dirs.Contains(Directions.UP) && dirs.Contains(Directions.RIGHT))
        {
            ne.gameObject.SetActive(true);
        }
        if (dirs.Contains(Directions.DOWN) && dirs.Contains(Directions.LEFT))
        {
            sw.gameObject.SetActive(true);
        }
        if (dirs.Contains(Directions.DOWN) && dirs.Contains(Directions.RIGHT))
        {
            se.gameObject.SetActive(true);
        }
    }
}
