using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A field of loose obstacles (debris, asteroids) scattered within fieldRadius of its position. They
/// are made on Start from obstaclePrefabs as its children; the number still there is what it saves.
/// </summary>
public class ObstacleField : PersistentObject
{
    public List<GameObject> obstaclePrefabs;
    public int obstacleCount = 20;
    public float fieldRadius = 100f;

    [System.NonSerialized]
    private List<GameObject> _obstacles;

    protected override void Start()
    {
        base.Start();

        _obstacles = new List<GameObject>();
        if (obstaclePrefabs == null || obstaclePrefabs.Count == 0)
        {
            return;
        }

        for (int i = 0; i < obstacleCount; i++)
        {
            GameObject prefab = obstaclePrefabs[Random.Range(0, obstaclePrefabs.Count)];
            GameObject obstacle = Instantiate(prefab, transform);
            Vector2 spot = Random.insideUnitCircle * fieldRadius;
            obstacle.transform.localPosition = new Vector3(spot.x, 0f, spot.y);
            _obstacles.Add(obstacle);
        }
    }

    /// <summary>
    /// Obstacles still there, or obstacleCount before they are made (a prefab, or just loaded).
    /// </summary>
    private int RemainingObstacles
    {
        get
        {
            if (_obstacles == null)
            {
                return obstacleCount;
            }

            _obstacles.RemoveAll(o => o == null);
            return _obstacles.Count;
        }
    }

    public override PersistentData GetSaveData()
    {
        ObstacleData data = new ObstacleData();
        PopulateDefaultSave(data);
        data.obstacleCount = RemainingObstacles;
        return data;
    }

    public override void LoadFromData(PersistentData data)
    {
        base.LoadFromData(data);
        obstacleCount = ((ObstacleData)data).obstacleCount;
    }
}
