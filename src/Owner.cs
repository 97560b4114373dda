/*
 * Tags a game object with a TeamId. It answers disposition, enemy and friend questions by looking
 * up the matching Team through TeamManager on every access and passing the question to it.
 * Persistence saves and restores only the team id, wrapped in the serializable OwnerData class.
 */
using System;
using UnityEngine;

public class Owner : MonoBehaviour, IPersistentComponent, ISaveable<object>
{
    public TeamId teamId;

    public Team Team { get { return TeamManager.GetTeam(teamId); } }

    public float Disposition(Owner other)
    {
        // A missing owner counts as neutral, 0, instead of being looked up.
        if (other == null) return 0;
        return Team.GetDisposition(other.teamId);
    }
    public bool IsEnemy(Owner other)
    {
        return Team.IsEnemy(other);
    }

    public bool IsEnemy(TeamId other)
    {
        return Team.IsEnemy(other);
    }

    public bool IsFriend(Owner other)
    {
        return Team.IsFriend(other);
    }

    public bool IsFriend(TeamId other)
    {
        return Team.IsFriend(other);
    }


    #region Persistence functions
    public object GetSaveData()
    {
        return new OwnerData() { teamId = teamId };
    }

    public void LoadFromData(object data)
    {
        // Data of any other type is logged and ignored, so teamId keeps its previous value.
        if (data is OwnerData)
        {
            this.teamId = ((OwnerData)data).teamId;
        }
        else
        {
            Debug.LogError("Invalid component data: " + data);
        }

    }
    #endregion
}

[Serializable]
public class OwnerData
{
    public TeamId teamId;
}
