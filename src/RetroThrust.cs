/*
 * Shows a thruster's particle effect only while the parent EngineSystem pushes in that thruster's
 * direction. Start clears the particles, turns emission off, and disables the component if no
 * EngineSystem is found above it. Each frame, Update turns emission on for a retro thruster when
 * thrust is negative, and for a turning thruster when turn impulse passes 0.1 in its direction.
 */
using UnityEngine;

public class RetroThrust : MonoBehaviour
{
    public enum Orientation
    {
        RETRO,
        PORT_CLOCKWISE,
        STARBOARD_CLOCKWISE,
        PORT_COUNTER,
        STARBOARD_COUNTER
    }

    public Orientation orientation;

    private bool show;
    private EngineSystem _engines;
    private ParticleSystem _particles;

    private ParticleSystem Particles
    {
        get
        {
            if (_particles == null) { _particles = GetComponent<ParticleSystem>(); }
            return _particles;
        }
    }

    private void Start()
    {
        Particles.Clear();
        var emission = Particles.emission;
        emission.enabled = false;

        _engines = GetComponentInParent<EngineSystem>();
        if (_engines == null)
        {
            enabled = false;
        }
    }

    private void Update()
    {
        show = false;

        if (orientation == Orientation.RETRO)
        {
            if (_engines.ThrustImpulse < 0f) { show = true; }
        }
        else if (orientation == Orientation.PORT_CLOCKWISE || orientation == Orientation.STARBOARD_COUNTER)
        {
            // Turn impulses between -0.1 and 0.1 light no turning thruster; PORT_CLOCKWISE and
            // STARBOARD_COUNTER fire on the positive side.
            if (_engines.TurnImpulse > 0.1f) { show = true; }
        }
        else if (orientation == Orientation.STARBOARD_CLOCKWISE || orientation == Orientation.PORT_COUNTER)
        {
            if (_engines.TurnImpulse < -0.1f) { show = true; }
        }

        var emission = Particles.emission;
        emission.enabled = show;
    }
}
