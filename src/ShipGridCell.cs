/*
 * Fades the tint of a hex cell's outline, glow and fill renderers toward target colors. Each Color
 * setter records the material's current tint and restarts that channel's timer. Update then blends
 * from that start to the target over TRANSITION seconds, so a change made mid-fade continues from
 * the color already shown.
 */
using UnityEngine;

public class ShipGridCell : MonoBehaviour, IHexCell
{
	private const float TRANSITION = 0.3f;

	public Renderer outline;
	public Renderer glow;
	public Renderer fill;
	public Canvas debugCanvas;
	public UnityEngine.UI.Text debugText;
	public Color outlineTarget = Color.clear;
	public Color outlineCurrent = Color.clear;
	Color glowTarget = Color.clear;
	Color glowCurrent = Color.clear;
	Color fillTarget = Color.clear;
	Color fillCurrent = Color.clear;

	public HexCoordinates Coordinates
	{
		get;
		set;
	}
	private bool _visible;
	public bool Visible
	{
		get
		{
			return _visible;
		}
		set
		{
			_visible = value;
		}
	}
	public float outlineTimer;
	float glowTimer;
	float fillTimer;

	public Color Glow
	{
		set
		{
			// Assigning the same target again does not restart the fade.
			if(!this.glowTarget.Equals(value))
			{
				glowTimer = 0;
				glowCurrent = glow.material.GetColor("_TintColor");
				glowTarget = value;
			}
		}
	}

	public Color Outline
	{
		set
		{
			if(!this.outlineTarget.Equals(value))
			{
				outlineTimer = 0;
				outlineCurrent = outline.material.GetColor("_TintColor");
				outlineTarget = value;
			}
		}
	}

	public Color Fill
	{
		set
		{
			if(!this.fillTarget.Equals(value))
			{
				fillTimer = 0;
				fillCurrent = fill.material.GetColor("_TintColor");
				fillTarget = value;
			}
		}
	}

	void Awake()
	{
		// When not assigned in the Inspector, the debug canvas and text fall back to the first
		// ones found in children.
		if(debugCanvas == null)
		{
			debugCanvas = GetComponentInChildren<Canvas>();
		}
		if(debugText == null)
		{
			debugText = GetComponentInChildren<UnityEngine.UI.Text>();
		}


		outline.material.SetColor("_TintColor", outlineCurrent);
		glow.material.SetColor("_TintColor", glowCurrent);
		fill.material.SetColor("_TintColor", fillCurrent);
	}

	void Update()
	{
		if(outlineTimer < 1)
		{
			// Unscaled time keeps fades running while the time scale is zero. At 60 frames per
			// second the timer gains about 0.056 a frame and finishes in about 18 frames.
			outlineTimer += Time.unscaledDeltaTime / TRANSITION;
			if(outlineTimer > 1)
			{
				outlineTimer = 1;
				outlineCurrent = outlineTarget;
			}
			outline.material.SetColor("_TintColor", Color.Lerp(outlineCurrent, outlineTarget, outlineTimer));
		}

		if(glowTimer < 1)
		{
			glowTimer += Time.unscaledDeltaTime / TRANSITION;
			if(glowTimer > 1)
			{
				glowTimer = 1;
				glowCurrent = glowTarget;
			}
			glow.material.SetColor("_TintColor", Color.Lerp(glowCurrent, glowTarget, glowTimer));
		}

		if(fillTimer < 1)
		{
			fillTimer += Time.unscaledDeltaTime / TRANSITION;
			if(fillTimer > 1)
			{
				fillTimer = 1;
				fillCurrent = fillTarget;
			}
			fill.material.SetColor("_TintColor", Color.Lerp(fillCurrent, fillTarget, fillTimer));
		}
	}
}
