/*
 * Abstract base for systems that remove cats and choose free positions for them.
 */
using System;
using UnityEngine;

public abstract class BaseCatDragSystem : MonoBehaviour {
    public abstract void RemoveCat(CatControllerNew cat);

    public abstract Vector3 GetFreePosition(CatControllerNew cat, bool drop = false, Predicate<BaseCatSpawnPlace> placeConndition = null);
}
