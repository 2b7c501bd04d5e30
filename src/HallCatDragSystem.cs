/*
 * Lets a dragged cat follow its drag target in x and y while keeping its current z; there are no
 * spawn places to track or release.
 */
using System;
using UnityEngine;


public class HallCatDragSystem: BaseCatDragSystem
{
    public override void RemoveCat(CatControllerNew cat) {}

    public override Vector3 GetFreePosition(CatControllerNew cat, bool drop = false, Predicate<BaseCatSpawnPlace> placeConndition = null)
    {
        return new Vector3(cat.TargetDragPosition.x, cat.TargetDragPosition.y, cat.transform.position.z);
    }
}
