using UnityEngine;

public class SpawnRandomPoint : MissionNode
{
    public PersistentObject persistentPrefab;
    /// <summary>
    /// The spawn lands between 500 and 1500 units from the player on the plane, for example at
    /// angle 0 and distance 800, giving player x plus 800.
    /// </summary>
    public float minPlayerDistance = 500;
    public float maxPlayerDistance = 1500;
    public int maxQuantity = 1;
    public float probability = 1f;

    /// <summary>
    /// The universe this point is only spawned in
    /// </summary>
    public string universe = "xeno";

    public override void UpdateNode()
    {
        base.UpdateNode();

        // Every early exit still calls MoveNext, so a failed roll or condition just skips this
        // spawn.
        if (GameWorld.PlayerSector == null)
        {
            MoveNext();
            return;
        }

        if (GameWorld.PlayerSector.universe != universe)
        {
            MoveNext();
            return;
        }

        // a little dice role to see if we can spawn at all
        if (UnityEngine.Random.Range(0f, 1f) > probability)
        {
            MoveNext();
            return;
        }

        int count = 0;
        PersistentObject star = null;

        // count existing instances in the sector and look for a star
        foreach (Transform child in GameWorld.PlayerSector.transform)
        {
            PersistentObject persistent = child.GetComponent<PersistentObject>();

            if (persistent == null)
            {
                continue;
            }

            // Only direct children of the sector are counted, so any existing copies nested deeper
            // do not count toward maxQuantity.
            if (persistent.prefabName == persistentPrefab.prefabName)
            {
                count++;
            }

            if (persistent is Star)
            {
                star = persistent;
            }
        }

        // we found nothing to hang this from
        if (star == null)
        {
            MoveNext();
            return;
        }

        if (count >= maxQuantity)
        {
            MoveNext();
            return;
        }

        // create the object and put it somewhere
        PersistentObject spawned = GameWorld.SpawnPersistent(persistentPrefab.prefabName, GameWorld.PlayerSector, null);

        // get a random distance from the player
        float spawnDistance = Random.Range(minPlayerDistance, maxPlayerDistance);
        float angle = Random.Range(0, 6.28f);

        // get the flat position
        Vector3 pos = Player.PlayerPosition;
        pos.x += Mathf.Cos(angle) * spawnDistance;
        pos.z += Mathf.Sin(angle) * spawnDistance;

        // set it
        spawned.transform.position = pos;

        MoveNext();
    }
}
