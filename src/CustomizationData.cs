/*
 * Builds a fixed catalogue of cat models, skins and accessories and keeps the player's
 * customization choices in step with it. A lazily created singleton kit fills typed dictionaries
 * and one shared item dictionary, then freezes that dictionary's order into an array for index
 * access. Its select and take-off methods write choices through ProgressUtil, save the player and
 * sync a CustomizationData record, which converts between a plain dictionary of unlocked keys and
 * per-cat skin and accessory keys and the live item state. In the scene, CatAttachPoint places an
 * accessory's prefab under itself or a matching CatAttachSubPoint, and belt sub-points shrink and
 * grow each frame. UniversalCatTouchCollider maps the pointer and a drag delta onto a plane and
 * measures them against its sphere bounds.
 */
using System;
using System.Collections.Generic;

public class UniversalCatTouchCollider : CatTouchCollider
{
    /// <summary>
    /// Checked by _IsBodyCollidersHitted; a hit on any one of these counts as a body hit.
    /// </summary>
    public List<UnityEngine.Collider> bodyColliders;

    private UnityEngine.SphereCollider _cachedCollider;
	
	/// <summary>
	/// Casts the base collider to a SphereCollider on first use and keeps it. Unity's bool test on
	/// the field means a destroyed cache, or a collider that is not a sphere, makes the cast run
	/// again on every read.
	/// </summary>
	public UnityEngine.SphereCollider CachedCollider
	{
		get
		{
			if (!_cachedCollider)
				_cachedCollider = collider as UnityEngine.SphereCollider;
	
			return _cachedCollider;
		}
	}
	
	/// <summary>
	/// Pointer position relative to the sphere bounds center, in units of the bounds extents, with
	/// X sign flipped. Written by CheckStartDelta and read by _GetZone. Example: center (0,0),
	/// extents (2,2), point (1,1) gives x = -0.5 and y = 0.5.
	/// </summary>
	private float _xRelative;
	private float _yRelative;
	
	#region overrided
	
	public override bool CheckStartDelta3D(UnityEngine.Vector2 delta)
	{
		return true;
	}

	/// <summary>
	/// Decides whether a drag may start: it needs a current or previous hit and two successful
	/// plane intersections, then hands the normalized delta to CheckStartDelta3D.
	/// </summary>
	public override bool CheckStartDelta(UnityEngine.Vector2 delta)
	{
		if (touchColliderType == CatTouchColliderType.ClickOnly)
			return false;
		
		bool isHit = _IsHit(collider);
		
		// Bails out only when both this call and the last stored state are misses, so one call
		// after the pointer leaves still runs and records the miss.
		if (!isHit && !_prevHit)
			return false;
		
		_prevHit = isHit;
		
		
		// The plane faces world Z through the collider's position, so pointer positions are
		// measured at the collider's depth. Raycast fails when the ray is parallel to the plane or
		// meets it behind the camera, and the method then returns false.
		UnityEngine.Plane plane = new UnityEngine.Plane(UnityEngine.Vector3.forward, transform.position);
		UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
		
		float distance;
		
		if (plane.Raycast(ray, out distance))
		{
			UnityEngine.Vector3 worldPosition = ray.GetPoint(distance);
			
			UnityEngine.Bounds sphereBounds = CachedCollider.bounds;

			// Same normalization as the fields describe: divided by the extents, with X negated,
			// so left of center comes out positive.
			_xRelative = (worldPosition.x - sphereBounds.center.x) / -sphereBounds.extents.x;
			_yRelative = (worldPosition.y - sphereBounds.center.y) / sphereBounds.extents.y;
			
			// The delta is in screen pixels, so a second ray is cast at the shifted pointer and
			// both hits are compared in world units on the same plane.
			UnityEngine.Ray deltaRay = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition + new UnityEngine.Vector3(delta.x, delta.y, 0));
			
			if (plane.Raycast(deltaRay, out distance))
			{
				UnityEngine.Vector3 deltaWorldPosition = deltaRay.GetPoint(distance);
				
				// Example: extents (2,2), pointer hit at x 1.0, shifted hit at x 1.5 gives -0.25
				// on X.
				float xWorldDelta = (deltaWorldPosition.x - worldPosition.x) / -sphereBounds.extents.x;
				float yWorldDelta = (deltaWorldPosition.y - worldPosition.y) / sphereBounds.extents.y;
				
				// CheckStartDelta3D in this class returns true whatever it gets, so any start that
				// reaches this point is accepted.
				return CheckStartDelta3D(new UnityEngine.Vector2(xWorldDelta, yWorldDelta));
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Returns the first other collider on the cat with the same touch type, in the list's order,
	/// and falls back to this collider when there is none.
	/// </summary>
	public override CatTouchCollider GetRealCollider(CatControllerNew cat)
	{
		return cat.GetTouchColliders().Find(x => x != this && x.touchColliderType == touchColliderType) ?? this;	
	}

	#endregion
	
	/// <summary>
	/// Body colliders take priority. Otherwise the slope y/x of the stored pointer picks a zone,
	/// and only points above the center get a zone. Example: x = -0.5, y = 0.5 gives -1, which is
	/// Tail; x = 0.5, y = 0.5 gives 1, which is Paw; a slope past ±1.732 gives Back. When x is zero
	/// and y is positive, float division yields positive infinity, which lands in Back.
	/// </summary>
	private CatTouchColliderType _GetZone()
	{
		CatTouchColliderType result = CatTouchColliderType.ClickOnly;
		
		if (_IsBodyCollidersHitted())
		{
			result = CatTouchColliderType.Common;
		}
		else
		{
			// Y/X gives 1.732 = sqrt(3) if Y = sqrt(3) and X = 1 for 60 degrees triangle
			float rad = _yRelative / _xRelative;

			if (_yRelative > 0)
			{
				if (rad <= 0f && rad >= -1.732f)
				{
					result = CatTouchColliderType.Tail;
				}
				else if (rad >= 0f && rad <= 1.732f)
				{
					result = CatTouchColliderType.Paw;
				}
				else
				{
					result = CatTouchColliderType.Back;
				}
			}
		}

		return result;
	}
	
	private bool _IsBodyCollidersHitted()
	{
		// True when at least one body collider is hit. An empty list makes TrueForAll return true,
		// so the result is false.
		return !bodyColliders.TrueForAll(x => !_IsHit(x));
	}
}

public class CatAccessory : CatItem
{
    public CatAccessory(string nameKey, string modelId, CatAttachPointType attachType,
        int price = 0, CatAttachPointSubType attachSubType = CatAttachPointSubType.None,
        bool freeGift = false, Level? levelPrize = null, Level? levelDiscount = null, int discountPrice = -1, bool fuiItem = false
        )
        : base(nameKey, price, freeGift, levelPrize, levelDiscount, discountPrice)
    {
        ModelId = modelId;
        AttachType = attachType;
        AttachSubType = attachSubType;
        FUIItem = fuiItem;

        // Example: name key "crown" gives gift key "gift_acc_crown".
        GiftInventoryKey = "gift_acc_" + nameKey;
    }

    public string ModelId
    {
        get;
        private set;
    }

    public CatAttachPointType AttachType
    {
        get;
        private set;
    }

    public CatAttachPointSubType AttachSubType
    {
        get;
        private set;
    }

    /// <summary>
    /// The base state changes first, then ProgressUtil records the same value under the item's name
    /// key.
    /// </summary>
    public override void Unlock(bool value)
    {
        base.Unlock(value);
        ProgressUtil.Instance.UnlockCatItem(NameKey, value);
    }

    /// <summary>
    /// ModelId is a Resources path to a prefab; the new instance is returned unparented and still
    /// at the prefab's transform.
    /// </summary>
    public UnityEngine.GameObject CreateInstance()
    {
        UnityEngine.GameObject objectToAttach = UnityEngine.Resources.Load(ModelId) as UnityEngine.GameObject;
        UnityEngine.GameObject result = UnityEngine.Object.Instantiate(objectToAttach) as UnityEngine.GameObject;
        
        // name without (Clone) suffix
        result.name = objectToAttach.name;
        
        return result;
    }

    protected override string GetPrefix()
    {
        return "acc.";
    }
}

/// <summary>
/// Holds at most one accessory instance, tracked by _attachedGameObject and AttachedKey.
/// </summary>
public class CatAttachPoint : UnityEngine.MonoBehaviour
{
    public CatAttachPointType attachType;

    public List<CatAttachSubPoint> subPoints;

    /// <summary>
    /// Shown when no accessory is attached and hidden while one is.
    /// </summary>
    public UnityEngine.GameObject goDefaultAccessory;

    private UnityEngine.GameObject _attachedGameObject;

    public string AttachedKey { get; private set; }

    /// <summary>
    /// Any current accessory is destroyed first. A null accessory then means take off: the key and
    /// reference are cleared and the default object is shown again.
    /// </summary>
    public void AttachCatAccessory(CatAccessory accessory)
    {
        // Unity's bool test on the field skips objects that are already destroyed as well as null
        // ones.
        if (_attachedGameObject)
        {
            _TakeOffAccessory();
        }

        if (accessory != null)
        {
            _AttachAccessory(accessory);
        }
        else
        {
            // _TakeOffAccessory destroys the object but leaves the reference, so both fields are
            // cleared here.
            AttachedKey = null;
            _attachedGameObject = null;

            if (goDefaultAccessory)
                NGUITools.SetActive(goDefaultAccessory, true);
        }
    }

    protected virtual void _AttachAccessory(CatAccessory accessory)
    {
        UnityEngine.Transform result = transform;

        // An accessory with a sub-type goes under the matching sub-point. When no sub-point
        // matches, it stays on this transform.
        if (accessory.AttachSubType != CatAttachPointSubType.None)
        {
            CatAttachSubPoint subPoint = subPoints.Find(x => x.attachSubType == accessory.AttachSubType); 
            if (subPoint)
            {
                result = subPoint.transform;
            }
        }

        UnityEngine.GameObject instance = accessory.CreateInstance();

        // After parenting, the local transform is reset so the prefab sits at the point's origin
        // and takes the point's rotation and scale.
        instance.transform.parent = result;
        instance.transform.localPosition = UnityEngine.Vector3.zero;
        instance.transform.localRotation = UnityEngine.Quaternion.identity;
        instance.transform.localScale = UnityEngine.Vector3.one;

        AttachedKey = accessory.NameKey;
        _attachedGameObject = instance;

        if (goDefaultAccessory)
        {
            NGUITools.SetActive(goDefaultAccessory, false);
        }
    }

    /// <summary>
    /// Virtual so a subclass can change removal. Unity's Destroy takes effect at the end of the
    /// frame.
    /// </summary>
    protected virtual void _TakeOffAccessory()
    {
        if (_attachedGameObject != null)
        {
            UnityEngine.Object.Destroy(_attachedGameObject);
        }

    }

}

public class CatAttachSubPoint : UnityEngine.MonoBehaviour
{
    public CatAttachPointSubType attachSubType;

    private UnityEngine.Vector3 _startBeltScale;
    private CatControllerNew _cat;
    private float _currentScaleFactor;

    /// <summary>
    /// Only belt sub-points animate. The scale factor moves one unit per second toward 0.6 while
    /// the cat's HideBelt returns true and back toward 1 otherwise.
    /// </summary>
    private void Update()
    {
        if (attachSubType == CatAttachPointSubType.Belt)
        {
            // A zero scale marks the point as not yet set up. On first use it takes the start
            // scale, finds the owning cat up the hierarchy and starts at full size.
            if (_startBeltScale == UnityEngine.Vector3.zero)
            {
                _startBeltScale = transform.localScale;
                _cat = _FindComponentInParents<CatControllerNew>();
                _currentScaleFactor = 1;
            }
            
            // Example: at 60 frames per second each step is about 0.0167, so going from 1 down to
            // the 0.6 floor takes about 0.4 seconds.
            _currentScaleFactor = UnityEngine.Mathf.Clamp(_currentScaleFactor + UnityEngine.Time.deltaTime * (_cat.HideBelt() ? -1 : 1), 0.6f, 1);
            transform.localScale = _startBeltScale * _currentScaleFactor;
        }
    }
    
    
    /// <summary>
    /// Checks this transform first, then each parent in turn, and returns null when no level has
    /// the component.
    /// </summary>
    private T _FindComponentInParents<T>() where T : UnityEngine.Component
    {
        UnityEngine.Transform t = transform;
        while (t)
        {
            T component = t.GetComponent<T>();
            if (component) return component;
            t = t.parent;
        }

        return null;
    }
}

/// <summary>
/// Enumerates as name key to item pairs, and also offers index access in the order frozen at
/// construction.
/// </summary>
public class CatCustomizationKit : SimpleEventGenerator, System.Collections.IEnumerable, IEnumerable<KeyValuePair<string, CatItem>>
{
    #region CatModels
    public const string LAZY_CAT = "lazy_cat";              // Сонный
    public const string PRANKSTER = "prankster";            // Весельчак
    public const string TRENDY_CAT = "trendy_cat";          // Модница
    public const string HOUSE_CAT = "house_cat";            // Домоседка
    #endregion

    #region CatSkins
    public const string SKIN_1 = "skin_1";
    public const string SKIN_2 = "skin_2";
    public const string SKIN_3 = "skin_3";
    public const string SKIN_4 = "skin_4";
    public const string SKIN_5 = "skin_5";
    public const string SKIN_6 = "skin_6";
    public const string SKIN_7 = "skin_7";
    public const string SKIN_8 = "skin_8";
    public const string SKIN_9 = "skin_9";
    public const string SKIN_10 = "skin_10";
    public const string SKIN_11 = "skin_11";
    public const string SKIN_12 = "skin_12";
    public const string SKIN_13 = "skin_13";
    public const string SKIN_14 = "skin_14";
    public const string SKIN_15 = "skin_15";
    public const string SKIN_16 = "skin_16";
    public const string SKIN_17 = "skin_17";
    #endregion

    #region CatAccessories
    // Teen+
    public const string ACCESSORY_1 = "butterfly";
    public const string ACCESSORY_2 = "baseball";
    public const string ACCESSORY_3 = "police";
    public const string ACCESSORY_4 = "rap";
    public const string ACCESSORY_5 = "propeller";
    public const string ACCESSORY_6 = "black_glasses";
    public const string ACCESSORY_7 = "ozzy";
    public const string ACCESSORY_8 = "star";
    // Cool
    public const string ACCESSORY_9 = "blue_necktie";
    public const string ACCESSORY_10 = "angel";
    public const string ACCESSORY_11 = "devil";
    public const string ACCESSORY_12 = "red_necktie";
    public const string ACCESSORY_13 = "wizard";
    public const string ACCESSORY_14 = "joke_glasses";
    // Mega
    public const string ACCESSORY_15 = "crown";
    public const string ACCESSORY_16 = "horns";
    public const string ACCESSORY_17 = "beard";
    public const string ACCESSORY_18 = "mohawk";
    // Super
    public const string ACCESSORY_19 = "bow_tail";

    // FUI
    public const string ACCESSORY_20 = "bow_head";
    public const string ACCESSORY_21 = "academic";
    public const string ACCESSORY_22 = "tutu";
    public const string ACCESSORY_23 = "blue_boots";
    public const string ACCESSORY_24 = "red_boots";
    #endregion

    /// <summary>
    /// Created on the first read of Instance and reused after that.
    /// </summary>
    private static CatCustomizationKit _instance;

    private Dictionary<string, CatModel> _catModels;
    private Dictionary<string, CatSkin> _catSkins;
    private Dictionary<string, CatAccessory> _catAccessories;

    /// <summary>
    /// Holds every model, skin and accessory under its name key. A shared key in any two categories
    /// makes Dictionary.Add throw during construction.
    /// </summary>
    private Dictionary<string, CatItem> _catItems;
    /// <summary>
    /// Snapshot of _catItems used by GetCount, the int indexer and GetIndex.
    /// </summary>
    private KeyValuePair<string, CatItem>[] _catItemsArray;

    /// <summary>
    /// Order matters: all three categories are added before the array is built, and models and
    /// skins both exist before skins get their unlockers.
    /// </summary>
    private CatCustomizationKit()
    {
        _catItems = new Dictionary<string, CatItem>();

        // --- Models ---
        _catModels = new Dictionary<string, CatModel>();
        CatModelsList = new List<string>();

        // The lazy cat is the one GetDefaultCatModel returns and the fallback in GetCatModelFixed.
        _AddCatModel(new CatModel(LAZY_CAT, LAZY_CAT, CatGender.Male, 0, false, SKIN_1));
        _AddCatModel(new CatModel(PRANKSTER, PRANKSTER, CatGender.Male, 150, false, SKIN_4, new Level(1, 40), 130));
        _AddCatModel(new CatModel(TRENDY_CAT, TRENDY_CAT, CatGender.Female, 250, false, SKIN_11, new Level(2, 40), 220));
        _AddCatModel(new CatModel(HOUSE_CAT, HOUSE_CAT, CatGender.Female, 300, false, SKIN_6, new Level(3, 40), 260));
        // --- Models ---

        // --- Accessories ---
        _catAccessories = new Dictionary<string, CatAccessory>();
        // This entry is also published as FUIAccessory at the end of the constructor.
        _AddCatAccessory(new CatAccessory(ACCESSORY_1, ACCESSORY_1, CatAttachPointType.Neck, 15, fuiItem: true));
        _AddCatAccessory(new CatAccessory(ACCESSORY_2, "cap_baseball", CatAttachPointType.Hat, 15));
        _AddCatAccessory(new CatAccessory(ACCESSORY_3, "cap_police", CatAttachPointType.Hat, 20, levelPrize: new Level(1, 1, true)));
        _AddCatAccessory(new CatAccessory(ACCESSORY_4, "cap_rap", CatAttachPointType.Hat, 30, levelDiscount: new Level(1, 20), discountPrice: 25));
        _AddCatAccessory(new CatAccessory(ACCESSORY_5, "cap_propeller", CatAttachPointType.Hat, 35, levelDiscount: new Level(2, 40), discountPrice: 30));
        _AddCatAccessory(new CatAccessory(ACCESSORY_6, "glasses_black", CatAttachPointType.Glasses, 15));
        _AddCatAccessory(new CatAccessory(ACCESSORY_7, "glasses_ozzy", CatAttachPointType.Glasses, 20));
        _AddCatAccessory(new CatAccessory(ACCESSORY_8, "glasses_star", CatAttachPointType.Glasses, 30));
        _AddCatAccessory(new CatAccessory(ACCESSORY_9, "necktie_blue", CatAttachPointType.Neck, 20, levelPrize: new Level(2, 1, true)));
        _AddCatAccessory(new CatAccessory(ACCESSORY_10, "wings_angel", CatAttachPointType.Back, 60, CatAttachPointSubType.Wings, levelDiscount: new Level(2, 20), discountPrice: 50));
        _AddCatAccessory(new CatAccessory(ACCESSORY_11, "wings_devil", CatAttachPointType.Back, 60, CatAttachPointSubType.Wings));
        _AddCatAccessory(new CatAccessory(ACCESSORY_12, "necktie_red", CatAttachPointType.Neck, 20));
        _AddCatAccessory(new CatAccessory(ACCESSORY_13, "wizard_hat", CatAttachPointType.Hat, 50, levelPrize: new Level(3, 1, true)));
        _AddCatAccessory(new CatAccessory(ACCESSORY_14, "glasses_joke", CatAttachPointType.Glasses, 60, levelDiscount: new Level(4, 20), discountPrice: 50));
        _AddCatAccessory(new CatAccessory(ACCESSORY_15, ACCESSORY_15, CatAttachPointType.Hat, 70));
        _AddCatAccessory(new CatAccessory(ACCESSORY_16, ACCESSORY_16, CatAttachPointType.Hat, 65));
        _AddCatAccessory(new CatAccessory(ACCESSORY_17, ACCESSORY_17, CatAttachPointType.Beard, 60));
        _AddCatAccessory(new CatAccessory(ACCESSORY_18, ACCESSORY_18, CatAttachPointType.Hat, 75));
        _AddCatAccessory(new CatAccessory(ACCESSORY_19, ACCESSORY_19, CatAttachPointType.Tail, 40, levelDiscount: new Level(3, 20), discountPrice: 35));
        _AddCatAccessory(new CatAccessory(ACCESSORY_20, ACCESSORY_20, CatAttachPointType.Hat, 40));
        _AddCatAccessory(new CatAccessory(ACCESSORY_21, ACCESSORY_21, CatAttachPointType.Hat, 80));
        _AddCatAccessory(new CatAccessory(ACCESSORY_22, ACCESSORY_22, CatAttachPointType.Back, 50, CatAttachPointSubType.Belt));
        _AddCatAccessory(new CatAccessory(ACCESSORY_23, ACCESSORY_23, CatAttachPointType.Boots, 20));
        _AddCatAccessory(new CatAccessory(ACCESSORY_24, ACCESSORY_24, CatAttachPointType.Boots, 20));
        // --- Accessories ---

        // --- Skins ---
        _catSkins = new Dictionary<string, CatSkin>();

        _AddCatSkin(new CatSkin(SKIN_1, 1, 0, false));
        // SKIN_2 is also published as FUISkin at the end of the constructor.
        _AddCatSkin(new CatSkin(SKIN_2, 2, 20, true));
        _AddCatSkin(new CatSkin(SKIN_3, 3, 20, true));
        _AddCatSkin(new CatSkin(SKIN_4, 4, 20));
        _AddCatSkin(new CatSkin(SKIN_5, 5, 20));
        _AddCatSkin(new CatSkin(SKIN_6, 6, 30));
        _AddCatSkin(new CatSkin(SKIN_7, 7, 30));
        _AddCatSkin(new CatSkin(SKIN_8, 8, 30, levelDiscount: new Level(1, 40), discountPrice: 25));
        _AddCatSkin(new CatSkin(SKIN_9, 9, 30));
        _AddCatSkin(new CatSkin(SKIN_10, 10, 30));
        _AddCatSkin(new CatSkin(SKIN_11, 11, 40));
        _AddCatSkin(new CatSkin(SKIN_12, 12, 40));
        _AddCatSkin(new CatSkin(SKIN_13, 13, 40));
        _AddCatSkin(new CatSkin(SKIN_14, 14, 50, levelDiscount: new Level(3, 40), discountPrice: 40));
        _AddCatSkin(new CatSkin(SKIN_15, 15, 50));
        _AddCatSkin(new CatSkin(SKIN_16, 16, 50));
        _AddCatSkin(new CatSkin(SKIN_17, 17, 50, levelDiscount: new Level(4, 40), discountPrice: 40));
        // --- Skins ---

        _catItemsArray = new KeyValuePair<string, CatItem>[_catItems.Count];

        int index = 0;
        foreach (var pair in _catItems)
        {
            _catItemsArray[index] = new KeyValuePair<string, CatItem>(pair.Key, pair.Value);

            index++;
        }
        
        // Each model's default skin gets the model as its unlocker. For example, the prankster
        // model links to SKIN_4. Missing or empty default keys are skipped.
        foreach (var pair in _catModels)
        {
            CatModel catModel = pair.Value;

            if (!string.IsNullOrEmpty(catModel.DefaultSkinKey) && _catSkins.ContainsKey(catModel.DefaultSkinKey))
            {
                CatSkin catSkin = _catSkins[catModel.DefaultSkinKey];
                catSkin.SetUnlocker(catModel);
            }
        }

        AttachPointsTypes = new List<CatAttachPointType>();
        // Lists every attach point type except None, in enum order.
        foreach (CatAttachPointType enumElement in System.Enum.GetValues(typeof(CatAttachPointType)))
        {
            if (enumElement == CatAttachPointType.None)
                continue;

			AttachPointsTypes.Add(enumElement);
        }

        // Both keys were added above, so these lookups find their items.
        FUIAccessory = _catAccessories[ACCESSORY_1];
        FUISkin = _catSkins[SKIN_2];
    }

    /// <summary>
    /// The non-generic enumerator goes through the same dictionary as the generic one.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return _catItems.GetEnumerator();
    }
    
    public static CatCustomizationKit Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new CatCustomizationKit();
            }
            return _instance;
        }
    }

    public List<CatAttachPointType> AttachPointsTypes
    {
        get;
        private set;
    }

    public List<string> CatModelsList
    {
        get;
        private set;
    }

    public CatAccessory FUIAccessory
    {
        get;
        private set;
    }

    public CatSkin FUISkin
    {
        get;
        private set;
    }

    private void _AddCatModel(CatModel catModel)
    {
        _catModels.Add(catModel.NameKey, catModel);
        _catItems.Add(catModel.NameKey, catModel);
        CatModelsList.Add(catModel.NameKey);
    }

    private void _AddCatSkin(CatSkin catSkin)
    {
        _catSkins.Add(catSkin.NameKey, catSkin);
        _catItems.Add(catSkin.NameKey, catSkin);
    }

    private void _AddCatAccessory(CatAccessory catAccessory)
    {
        _catAccessories.Add(catAccessory.NameKey, catAccessory);
        _catItems.Add(catAccessory.NameKey, catAccessory);
    }

    public int GetCount()
    {
        return _catItemsArray.Length;
    }

    /// <summary>
    /// Reads by position in the frozen array. An index outside 0 to GetCount() - 1 throws.
    /// </summary>
    public CatItem this[int i]
    {
        get
        {
            return _catItemsArray[i].Value;
        }
    }

    /// <summary>
    /// Linear scan that returns -1 when the key is absent. The key must not be null, because Equals
    /// is called on it.
    /// </summary>
    public int GetIndex(string key)
    {
        for (int i = 0; i < _catItemsArray.Length; i++)
        {
            if (key.Equals(_catItemsArray[i].Key))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown key, unlike the Fixed lookups below.
    /// </summary>
    public CatItem GetItemByNameKey(string nameKey)
    {
        return _catItems[nameKey];
    }

    public CatModel GetDefaultCatModel()
    {
        return _catModels[LAZY_CAT];
    }

    /// <summary>
    /// A null, empty or unknown key returns the default lazy cat model.
    /// </summary>
    public CatModel GetCatModelFixed(string nameKey)
    {
        return !string.IsNullOrEmpty(nameKey) && _catModels.ContainsKey(nameKey) ? _catModels[nameKey] : GetDefaultCatModel();
    }

    /// <summary>
    /// Falls back step by step: the named skin, then the cat's default skin, then SKIN_1. Example:
    /// an unknown skin key with "prankster" returns SKIN_4; with no usable cat key it returns
    /// SKIN_1.
    /// </summary>
    public CatSkin GetCatSkinFixed(string skinNameKey, string catNameKey = null)
    {
        if (!string.IsNullOrEmpty(skinNameKey) && _catSkins.ContainsKey(skinNameKey))
        {
            return _catSkins[skinNameKey];
        }

        if (!string.IsNullOrEmpty(catNameKey) && _catModels.ContainsKey(catNameKey))
        {
            CatModel catModel = _catModels[catNameKey];
            if (!string.IsNullOrEmpty(catModel.DefaultSkinKey))
            {
                return _catSkins[catModel.DefaultSkinKey];
            }
        }

        return _catSkins[SKIN_1];
    }

    /// <summary>
    /// Returns null, meaning no accessory, for a null, empty or unknown key.
    /// </summary>
    public CatAccessory GetCatAccessoryFixed(string nameKey)
    {
        return !string.IsNullOrEmpty(nameKey) && _catAccessories.ContainsKey(nameKey) ? _catAccessories[nameKey] : null;
    }

    /// <summary>
    /// Returns false and persists nothing when the resolved skin is not selectable. On success the
    /// choice is recorded, the player saved and the customization data synced, in that order.
    /// </summary>
    public bool SelectCatSkin(string catNameKey, string skinNameKey)
    {
        CatSkin catSkin = GetCatSkinFixed(skinNameKey, catNameKey);

        if (catSkin.Selectable(true, true))
        {
            ProgressUtil.Instance.SelectCatSkin(catNameKey, catSkin.NameKey);
            ProgressUtil.Instance.CurrentPlayer.Save();
            ProgressUtil.Instance.MyGameData.SyncMyData<CustomizationData>("customizationData");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only a known, selectable accessory is recorded, under its attach type's slot.
    /// </summary>
    public bool SelectCatAccessory(string catNameKey, string accessoryNameKey)
    {
        CatAccessory catAccessory = GetCatAccessoryFixed(accessoryNameKey);

        if (catAccessory != null && catAccessory.Selectable(true, true))
        {
            ProgressUtil.Instance.SelectCatAccessory(catNameKey, catAccessory != null ? catAccessory.NameKey : string.Empty, catAccessory.AttachType);
            ProgressUtil.Instance.CurrentPlayer.Save();
            ProgressUtil.Instance.MyGameData.SyncMyData<CustomizationData>("customizationData");
            return true;
        }

        return false;
    }

    /// <summary>
    /// The accessory key only identifies the slot. An empty name is written for its attach type,
    /// then saved and synced as in selection.
    /// </summary>
    public bool TakeOffCatAccessory(string catNameKey, string accessoryNameKey)
    {
        CatAccessory catAccessory = GetCatAccessoryFixed(accessoryNameKey);

        if (catAccessory != null)
        {
            ProgressUtil.Instance.SelectCatAccessory(catNameKey, string.Empty, catAccessory.AttachType);
            ProgressUtil.Instance.CurrentPlayer.Save();
            ProgressUtil.Instance.MyGameData.SyncMyData<CustomizationData>("customizationData");
            return true;
        }

        return false;
    }

    public IEnumerator<KeyValuePair<string, CatItem>> GetEnumerator()
    {
        return _catItems.GetEnumerator();
    }

    /// <summary>
    /// Any type other than the three listed returns every item.
    /// </summary>
    public CatItem[] GetCatItemsByType(CatItemType itemType)
    {
        if (CatItemType.CatModel == itemType)
        {
            return GetCatItemsByType<CatModel>();
        }

        if (CatItemType.CatSkin == itemType)
        {
            return GetCatItemsByType<CatSkin>();
        }

        if (CatItemType.CatAccessory == itemType)
        {
            return GetCatItemsByType<CatAccessory>();
        }

        return GetCatItemsByType<CatItem>();
    }

    /// <summary>
    /// The is test also matches subclasses of T. Results follow the order of _catItems.
    /// </summary>
    public CatItem[] GetCatItemsByType<T>() where T : CatItem
    {
        List<CatItem> list = new List<CatItem>();

        foreach (var pair in _catItems)
        {
            if (pair.Value is T)
            {
                list.Add(pair.Value);
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Anything that is neither a skin nor an accessory is reported as a model. An unknown key
    /// throws through GetItemByNameKey.
    /// </summary>
    public CatItemType GetTypeByKey(string key)
    {
        CatItem catItem = GetItemByNameKey(key);

        if (catItem is CatSkin)
            return CatItemType.CatSkin;

        if (catItem is CatAccessory)
            return CatItemType.CatAccessory;

        return CatItemType.CatModel;
    }

    /// <summary>
    /// Uses the enum's numeric value as the id.
    /// </summary>
    public int GetAttachPointId(CatAttachPointType attachPointType)
    {
        return (int)attachPointType;
    }
}

public class CustomizationData : BaseGameData
{
    const string UNLOCKED_ITEMS = "unlocked_items";
    const string CUSTOMIZED_CATS = "customized_cats";

	const string CAT_NAME_KEY = "cat_key";
	const string SKIN_NAME_KEY = "skin_key";
	const string ACCESSORY_NAME_KEYS = "acc_keys";

	/// <summary>
	/// Keys of every item stored as unlocked, whatever the item category.
	/// </summary>
	List<string> _unlockedItems = new List<string>();
	List<CustomizedCat> _customizedCats = new List<CustomizedCat>();

	/// <summary>
	/// Data that is not a string-to-object dictionary leaves both lists empty.
	/// </summary>
	public CustomizationData(object data) : base(data)
    {
        Dictionary<string, object> dict = data as Dictionary<string, object>;
        if (dict == null)
        {
            return;
        }

		(dict[UNLOCKED_ITEMS] as List<object>).ForEach(x => {
			_unlockedItems.Add(x.ToString());
		});

        // The unlocked list is read without a key check, while customized cats and accessory keys
        // are optional. A null skin entry becomes an empty string.
        if (dict.ContainsKey(CUSTOMIZED_CATS))
        {
            List<object> catList = dict[CUSTOMIZED_CATS] as List<object>;
            foreach (object catData in catList)
            {
                Dictionary<string, object> catDict = catData as Dictionary<string, object>;
                string catKey = catDict[CAT_NAME_KEY].ToString();
                string skinKey = catDict[SKIN_NAME_KEY] == null ? string.Empty : catDict[SKIN_NAME_KEY].ToString();

                List<string> accKeys = new List<string>();
                if (catDict.ContainsKey(ACCESSORY_NAME_KEYS))
                {
                    (catDict[ACCESSORY_NAME_KEYS] as List<object>).ForEach(item =>
                        {
                            accKeys.Add(item.ToString());
                        });
                }
                    
                CustomizedCat customizedCat = new CustomizedCat(catKey, skinKey, accKeys);
                _customizedCats.Add(customizedCat);
            }
        }
	}

	/// <summary>
	/// A true flag copies live kit and ProgressUtil state into this record; false pushes the record
	/// back into the live state.
	/// </summary>
	public override void SynchroWithPrefs(bool copyFromPrefs)
	{	
		if (copyFromPrefs) {
			// Rebuilt from scratch, so only items unlocked right now stay in the list.
			_unlockedItems = new List<string> ();
			foreach (KeyValuePair<string, CatItem> item in CatCustomizationKit.Instance) {
				if (!item.Value.IsLocked ()) {
					_unlockedItems.Add (item.Key);
				}
			}
			foreach (string catKey in CatCustomizationKit.Instance.CatModelsList) {
                // _GetCustomizedCat adds any missing cat, so afterwards every model has an entry.
                CustomizedCat customizedCat = _GetCustomizedCat(catKey);
				customizedCat.SkinNameKey = ProgressUtil.Instance.GetCatSkinSelectedName (catKey);
				customizedCat.AccessoryNameKeys = ProgressUtil.Instance.GetFullAccessoryList (catKey);
			}
		} else {
			foreach (KeyValuePair<string, CatItem> item in CatCustomizationKit.Instance) {
				// Every catalogue item gets a value, so an item absent from the stored list
				// becomes locked.
				item.Value.Unlock (_unlockedItems.Contains (item.Key));
			}
			foreach (string catKey in CatCustomizationKit.Instance.CatModelsList) {
				CustomizedCat catItem = _GetCustomizedCat (catKey);
				ProgressUtil.Instance.SelectCatSkin (catKey, catItem.SkinNameKey);
                ProgressUtil.Instance.SetFullAccessoryList(catKey, catItem.AccessoryNameKeys);
			}
		}
	}

	public bool IsCatUnlocked(string catNameKey)
	{
		return _unlockedItems.Contains (catNameKey);
	}

	/// <summary>
	/// Reading adds an entry for an unknown cat, which then returns an empty skin key.
	/// </summary>
	public string GetCatSkin(string catNameKey)
	{
		CustomizedCat catItem = _GetCustomizedCat (catNameKey);
		return catItem.SkinNameKey;
	}
	public List<string> GetCatAccessories(string catNameKey)
	{
        CustomizedCat catItem = _GetCustomizedCat(catNameKey);
        return catItem.AccessoryNameKeys;
	}
		
    public override object ObjectToSerialize ()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// The live lists are stored, not copies, so later changes show in a dictionary that has
		// not been serialized yet.
		dict.Add (UNLOCKED_ITEMS, _unlockedItems);

		List<Dictionary<string, object>> catDictList = new List<Dictionary<string, object>>();
		foreach (CustomizedCat item in _customizedCats) {
			Dictionary<string, object> catDict = new Dictionary<string, object>();
			catDict.Add (CAT_NAME_KEY, item.CatNameKey);
			catDict.Add (SKIN_NAME_KEY, item.SkinNameKey);
			catDict.Add (ACCESSORY_NAME_KEYS, item.AccessoryNameKeys);
			catDictList.Add (catDict);
		}
		dict.Add (CUSTOMIZED_CATS, catDictList);
		return dict;
	}

	/// <summary>
	/// Find-or-create: a new cat starts with an empty skin and no accessories and is appended to
	/// _customizedCats.
	/// </summary>
	CustomizedCat _GetCustomizedCat(string catNameKey)
	{
		CustomizedCat catItem = _customizedCats.Find (x => catNameKey.Equals (x.CatNameKey));
		if (catItem == null) {
			catItem = new CustomizedCat (catNameKey);
			_customizedCats.Add (catItem);
		}
		return catItem;
	}

	class CustomizedCat
	{
		public CustomizedCat(string catNameKey)
		{
			CatNameKey = catNameKey;
			SkinNameKey = string.Empty;
            AccessoryNameKeys = new List<string>();
		}		

        /// <summary>
        /// Keeps the list it is given rather than copying it.
        /// </summary>
        public CustomizedCat(string catNameKey, string skinNameKey, List<string> accessoryNameKeys)
        {
            CatNameKey = catNameKey;
            SkinNameKey = skinNameKey;
            AccessoryNameKeys = accessoryNameKeys;
        }

        public string CatNameKey { get; private set; }
		public string SkinNameKey { get; set; }
		public List<string> AccessoryNameKeys { get; set; }
	}
}
