/*
 * Abstract spawn place that holds cats, supplies positions and distances, and admits cats by bit
 * mask.
 */
using UnityEngine;

public abstract class BaseCatSpawnPlace : MonoBehaviour
{
    public int catMask;

    public abstract void AddCat(CatControllerNew cat);

    public abstract void RemoveCat(CatControllerNew cat);

    public abstract bool CanPlaceDirectly(CatControllerNew cat);

    public abstract float GetMinDistance(CatControllerNew cat);

    public abstract Vector3 GetEligiblePosition(CatControllerNew cat);
    
    public abstract void RecalculateFreeZones(CatControllerNew cat);
    
    /// <summary>
    /// True when any bit is set in both masks, e.g. 6 and 2 match, but 4 and 2 do not.
    /// </summary>
    public bool IsEligiblePlace(CatControllerNew cat)
    {
        return (catMask & cat.catMask) != 0;
    }

}
