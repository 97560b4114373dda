/*
 * Chooses the world music state in a task scheduled in Start. The state is threat when an enemy
 * ship is near, and unexplored when non-friendly ships are in range or the player's sector has an
 * unexplored planet; otherwise it is explored. A per-sector override replaces each state when set,
 * and ChooseSectorDefaults fills unset overrides by weighted random choice from the track lists.
 * The result goes into defaultState, which the base class returns as MusicState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldMusicSource : MusicStateSource
{
    public MusicState explored;
    public MusicState unexplored;
    public MusicState threat;

    public List<MusicFreq> exploredTracks;
    public List<MusicFreq> unexploredTracks;
    public List<MusicFreq> threatTracks;


    /// <summary>
    /// Ships farther than this are ignored, and the threat state ends once the closest enemy is
    /// beyond it.
    /// </summary>
    public float activeRange = 1.5e3f;

    /// <summary>
    /// Threat starts when an enemy comes closer than this. With 400 and 1500, an enemy at 900 keeps
    /// an existing threat but does not start one.
    /// </summary>
    public float aggroRange = 4e2f;

    private MusicSelector exploredSelector;
    private MusicSelector unexploredSelector;
    private MusicSelector threatSelector;

    private bool threatNear = false;

    public void ChooseSectorDefaults(GameSector sector)
    {
        // Selectors are built on first use. threatSelector stands for all three, since Init
        // creates them together.
        if (threatSelector == null)
        {
            Init();
        }

        // Only DEFAULT overrides are replaced, so the choice is written into the sector once and
        // then kept.
        if (sector.threatOverride == MusicState.DEFAULT)
        {
            sector.threatOverride = threatSelector.ChooseElement();
        }

        if (sector.exploredOverride == MusicState.DEFAULT)
        {
            sector.exploredOverride = exploredSelector.ChooseElement();
        }


        if (sector.unexploredOverride == MusicState.DEFAULT)
        {
            sector.unexploredOverride = unexploredSelector.ChooseElement();
        }
    }

    protected override void Start()
    {
        base.Start();

        GameTaskManager.ScheduleTask(ChooseMusicState, 0.3f, 0f, 5f);
    }

    private void Init()
    {
        exploredSelector = MusicSelector.InitFromList(exploredTracks);
        unexploredSelector = MusicSelector.InitFromList(unexploredTracks);
        threatSelector = MusicSelector.InitFromList(threatTracks);
    }

    private IEnumerable ChooseMusicState()
    {
        bool unfriendlies = false;
        float closestEnemy = float.MaxValue;

        foreach (Ship ship in GameWorld.ActiveShips)
        {
            if (ship == null || !ship.IsAlive)
            {
                continue;
            }

            float distance = Vector3.Distance(Player.PlayerPosition, ship.Position);
            if (distance < activeRange)
            {
                // A ship counts as unfriendly when it is not a friend, and as a threat only when
                // it is an enemy. A ship that is neither gives the unexplored state without
                // threat.
                if (!Player.Team.IsFriend(ship.Owner.teamId))
                {
                    unfriendlies = true;
                }

                if (Player.Team.IsEnemy(ship.Owner.teamId))
                {
                    if (distance < closestEnemy)
                    {
                        closestEnemy = distance;
                    }
                }
            }
        }

        bool undiscovered = false;

        if (Manager<GameWorld>.Exists)
        {
            if (GameWorld.PlayerSector != null)
            {
                // Only direct children of the sector are checked for planets.
                foreach (Transform child in GameWorld.PlayerSector.transform)
                {
                    Planet planet = child.GetComponent<Planet>();
                    if (planet != null && planet.PlanetInteractable != null && !planet.PlanetInteractable.IsExplored)
                    {
                        undiscovered = true;
                        break;
                    }
                }
            }
        }

        if (!threatNear)
        {
            if (closestEnemy < aggroRange)
            {
                threatNear = true;
            }
        }
        else
        {
            if (closestEnemy > activeRange)
            {
                threatNear = false;
            }
        }

        // Threat takes precedence over the other states, and each branch uses the sector's
        // override when one is set.
        if (threatNear)
        {
            defaultState = threat;
            if (GameWorld.PlayerSector != null && GameWorld.PlayerSector.threatOverride != MusicState.DEFAULT)
            {
                defaultState = GameWorld.PlayerSector.threatOverride;
            }
        }
        else if (unfriendlies || undiscovered)
        {
            defaultState = unexplored;
            if (GameWorld.PlayerSector != null && GameWorld.PlayerSector.unexploredOverride != MusicState.DEFAULT)
            {
                defaultState = GameWorld.PlayerSector.unexploredOverride;
            }
        }
        else
        {
            defaultState = explored;
            if (Manager<GameWorld>.Exists)
            {
                if (GameWorld.PlayerSector != null)
                {
                    if (GameWorld.PlayerSector.exploredOverride != MusicState.DEFAULT)
                    {
                        defaultState = GameWorld.PlayerSector.exploredOverride;
                    }
                }
            }
        }

        yield return null;
    }
}
