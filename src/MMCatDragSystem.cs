using System;
using System.Collections.Generic;
using UnityEngine;


public class MMCatDragSystem: BaseCatDragSystem
{
    //NB!!! place.RecalculateFreeZones() - для всех подходящих точек спавна, чтобы пересчитать ближайший квадрат
    public List<BaseCatSpawnPlace> places = new List<BaseCatSpawnPlace>();
    
    public override void RemoveCat(CatControllerNew cat)
    {
        foreach (BaseCatSpawnPlace place in places)
        {
            place.RemoveCat(cat);
        }
    }

    /// <summary>
    /// Zones are recalculated before CanPlaceDirectly and GetMinDistance because both read the
    /// freshly cut zones. Places crossed by the camera ray are preferred, and the method falls back
    /// to any eligible place.
    /// </summary>
    public override Vector3 GetFreePosition(CatControllerNew cat, bool drop = false, 
        Predicate<BaseCatSpawnPlace> placeConndition = null)
    {
        // выбираем точки, подходящиее для кота и подходящие по доп. условию
        List<BaseCatSpawnPlace> _places = places.FindAll(x => x.IsEligiblePlace(cat)
                                                              && (placeConndition == null || placeConndition(x)));
        
        // для каждой подходящей точки пересчитываем ближайший перпендикуляр
        _places.ForEach(x => x.RecalculateFreeZones(cat));

        // выбираем точки, из которых можно проести луч от камеры к коту
        List<BaseCatSpawnPlace> _placesDirectly = _places.FindAll(x => x.CanPlaceDirectly(cat));

        // ищем ближайшее перпендикулярное расстояние в ближайшей по лучу точке
        BaseCatSpawnPlace nearestPlace = _GetNearestPlace(cat, _placesDirectly) ?? _GetNearestPlace(cat, _places);
        // Only a drop records the cat in the place. RemoveCat clears it from every place.
        if(drop && nearestPlace != null)
            nearestPlace.AddCat(cat);

        // Returns Vector3.zero when no place qualifies.
        return nearestPlace != null? nearestPlace.GetEligiblePosition(cat) : Vector3.zero;
    }

    private BaseCatSpawnPlace _GetNearestPlace(CatControllerNew cat, List<BaseCatSpawnPlace> placesT)
    {
        float minDistance = float.MaxValue;
        BaseCatSpawnPlace nearestSpawn = null;
        foreach (BaseCatSpawnPlace place in placesT)
        {
            float distance = place.GetMinDistance(cat);
            if (distance < minDistance)
            {
                minDistance = distance;
                nearestSpawn = place;
            }
        }
        // An empty list leaves MaxValue and returns null, which makes the caller use its fallback.
        return minDistance != float.MaxValue? nearestSpawn : null;
    }
}
