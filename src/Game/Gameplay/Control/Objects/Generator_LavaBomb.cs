/*
 * Spawns lava bombs at a random x within an inherited width, gives each its start force and map
 * zone, and staggers their depth.
 */
using UnityEngine;

public class Generator_LavaBomb : Generator_Objects
{
    public Vector2 startForce;

    private float zOffset;

    protected override void InstantiateObject()
    {
        Vector3 spawnGenPos = transform.position;

        // Example: width 4 and a random value of 0.25 shift x by 1 - 2 = -1; shifts range from -2
        // to 2.
        if (width > 0)
            spawnGenPos.x += Random.value * width - width / 2;

        // Avoid animation collisions
        zOffset += 0.001f;

        if (zOffset > 0.01f)
            zOffset = 0;

        GameObject newGameObj = (GameObject)Instantiate(objPrefab, spawnGenPos, objPrefab.transform.rotation, SceneContainer.instance.transform);

        Vector3 newObjPos = newGameObj.transform.localPosition;
        // Depth is the prefab's local z plus the rolling offset, which wraps back to 0 after about
        // ten spawns.
        newObjPos.z = objPrefab.transform.localPosition.z + zOffset;
        newGameObj.transform.localPosition = newObjPos;

        EnemyLavaBomb bomb = newGameObj.GetComponent<EnemyLavaBomb>();
        bomb.startForce = startForce;
        bomb.mapZoneID = mapZoneID;
    }
}
