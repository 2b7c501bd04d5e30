/*
 * Holds an object's save identity, its marker and its configurable physics, and tints the object
 * to show the marker. A marker of 1 saves to the inventory only, 2 and 3 save to both the
 * inventory and the scene objects, and 0 saves to the scene objects only. Setting Marker passes
 * the value on to a rope block's coil or to a paired object, so linked objects carry the same
 * mark. LoadParams reads settings for the specific prefab, then common physic-material settings
 * keyed by the prefab id.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class SaveScript : MonoBehaviour, IConfigurableComponent
{
	public int saveId;
	public int prefabId;

	public bool unmarkable;

	public bool mustSave = true;
	public string saveName = string.Empty;
	
	public bool debug;

    public float TimeCreated { get; set; }
    
	private int marker = 0;
	
	public bool MustSaveToGameObjects()
	{
		// Marker 1 is the only value that keeps the object out of the saved scene objects.
		return mustSave && marker != 1;
	}
	
	public bool MustSaveToInventory()
	{
		// Any positive marker also stores the object in the inventory.
		return mustSave && marker > 0;
	}
	
	public int Marker
	{
		get
		{
			return marker;
		}
		set
		{
			// ReMarkObject runs first so that linked objects and colours follow the new value; an
			// unmarkable object then always ends with 0.
			ReMarkObject(value);
			marker = unmarkable ? 0 : value;
		}
	}

	void Start()
	{
		// These prefab ids can never be marked; their marker is forced to 0 before the first
		// colouring.
		if(prefabId == 42 // RFLW4 - bug #544
		   || prefabId == 54
		   || prefabId == 59
		   || prefabId == 1000
		   )
		{
			unmarkable = true;
			marker = 0;
		}

		ColorizeGameObject();
	}
	
	void ReMarkObject(int value)
	{
		// A rope block does not mark itself here; it forwards the value to its coil's SaveScript,
		// and the Marker setter still stores the value on this object.
		if (GetComponent<RopeBlockObject>())
		{
			RopeCoilObject coil = GetComponent<RopeBlockObject>().ropeCoil;
			if (coil && coil.GetComponent<SaveScript>())
			{
				coil.GetComponent<SaveScript>().Marker = value;
			}
		}
		else if (marker != value)
		{
			// This branch is reached only when the value changes, which is also what ends the pair
			// sync below.
			if (unmarkable)
			{
				marker = 0;
			}
			else
			{
				// The value is stored before the pair is synced. When the pair sets this object's
				// Marker back, the values already match and the recursion stops after one round.
				marker = value;
				
				ColorizeGameObject(value);

                // sync pair object markers (bug 2156)
                if (GetComponent<PairObjectScript>() != null)
                {
					GameObject pair = GetComponent<PairObjectScript>().pair;
					if (pair && pair.GetComponent<SaveScript>())
					{
						pair.GetComponent<SaveScript>().Marker = value;
					}
                }
			}
		}
	}
	
	public void ColorizeGameObject()
	{
		ColorizeGameObject(Marker);
	}
	
	public void ColorizeGameObject(int value)
	{
            Color color = Color.white;
		{
			// Values other than 1, 2 or 3 stay white; 3 also switches grayscale on.
			if (value == 1) color = Color.blue;
			if (value == 2) color = Color.green;
			if (value == 3) color = Color.red;
            
			// The last occupied object is brightened; white becomes 1.8 on every channel, alpha
			// included.
			if (gameObject == MovableObjectScript.LastOccupied) color *= 1.8f;

			SetMainColorRecursively(gameObject, color, value == 3);
		}
	}

	private void SetMainColorRecursively(GameObject go, Color color, bool grayScale)
	{
		if (go == null)
			return;

		MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
		if (meshRenderer)
		{
			// Materials with a grayscale property keep their colour while grayscale is on; all
			// other materials always take the colour.
			if (meshRenderer.material.HasProperty("_Grayscale"))
			{
				// enable/disable grayscale
				meshRenderer.material.SetFloat("_Grayscale", grayScale ? 1f : 0f);

				if (!grayScale)
					meshRenderer.material.color = color;
			}
			else
			{
				meshRenderer.material.color = color;
			}
		}

		if (go.GetComponent<SkinnedMeshRenderer>())
		{
			go.GetComponent<SkinnedMeshRenderer>().material.color = color;
		}

		// Walks every child so the whole hierarchy shows the same tint.
		foreach (Transform transform in go.transform)
		{
			if (transform != null)
				SetMainColorRecursively(transform.gameObject, color, grayScale);
		}
	}
	
	void OnCollisionEnter(Collision collision)
    {
		if (debug)
		{
			ExternalJS.Log(name + " collision with " + collision.gameObject.name);
		}
    }

	public void LoadParams(SettingsList sl)
	{
		float value;
		// Each case reads only its own keys, and a missing key leaves the current value unchanged.
		switch(prefabId)
		{
			case 1: // RJump - 1 origin
			case 2: // RJump - 2 origin with dropper
				Jumper jumper = this.GetComponentInChildren<Jumper>();
				if (jumper)
				{
					if (sl.TryGetFloatValue("jumperAnimation", out value))
					{
						jumper.duration = value;
					}

					if (sl.TryGetFloatValue("jumperForce", out value))
					{
						jumper.force = value;
					}
				}
				break;
				
			case 3: // bouquet
				if (rigidbody && sl.TryGetFloatValue("flowersMass", out value))
				{
					rigidbody.mass = value;
				}

				break;

			case 6: // spider
				Spider spider = this.GetComponentInChildren<Spider>();
				if (spider && sl.TryGetFloatValue("spiderAnimation", out value))
				{
					spider.animDuration = value;
				}

				break;
				
			case 8: // RLantern
				if (rigidbody && sl.TryGetFloatValue("lampMass", out value))
				{
					rigidbody.mass = value;
				}

				break;
				
			case 11: // boots
				if (rigidbody && sl.TryGetFloatValue("bootsMass", out value))
				{
					rigidbody.mass = value;
				}

                if (GetComponent<Boot>() && sl.TryGetFloatValue("bootsForce", out value))
                {
                    GetComponent<Boot>().force = value;
                }

                break;
				
			case 21: // RBROOM - broom
				if (rigidbody && sl.TryGetFloatValue("broomMass", out value))
				{
					rigidbody.mass = value;
				}

				break;
				
			case 321: // RBOOK
			case 322: // RBOOK_TRANS
			case 323: // RBOOK_RED
			case 324: // RBOOK_GREEN
			case 325: // RBOOK_BLUE
				if (rigidbody && sl.TryGetFloatValue("bookMass", out value))
				{
					rigidbody.mass = value;
				}

				Collider bookCollider = this.GetComponentInChildren<Collider>();
				if (bookCollider)
				{
					PhysicMaterial bookMaterial = bookCollider.material;
					
					if (sl.TryGetFloatValue("bookDynamicFriction", out value))
					{
						bookMaterial.dynamicFriction = value;
					}
					
					if (sl.TryGetFloatValue("bookStaticFriction", out value))
					{
						bookMaterial.staticFriction = value;
					}

					// Books get Average friction combining even when no friction keys are present.
					bookMaterial.frictionCombine = PhysicMaterialCombine.Average;
				}

				break;
				
			case 40: // Kettlebell
				if (rigidbody && sl.TryGetFloatValue("kettlebellMass", out value))
				{
					rigidbody.mass = value;
				}

				break;

			case 45: // magnet_table
				if (rigidbody && sl.TryGetFloatValue("magneticBoxMass", out value))
				{
					rigidbody.mass = value;
				}

				break;

			case 47: // clock - #47
				// angular speed
				RotatingObject i47 = this.GetComponentInChildren<RotatingObject>();
				if (i47 && sl.TryGetFloatValue("shelf47AngularVelocity", out value))
				{
					i47.angularVelocity = value;
				}
				break;
				
			case 49: // shelf49v
				RotatingObject i49 = this.GetComponentInChildren<RotatingObject>();
				if (i49)
				{
					if (sl.TryGetFloatValue("shelf49AngularVelocity", out value))
					{
						i49.angularVelocity = value;
					}
					
					if (sl.TryGetFloatValue("shelf49FreezeTime", out value))
					{
						i49.freezeDuration = value;
					}
				}
				break;
				
			case 50: // pipe_cats
				Boot[] boots50 = GetComponentsInChildren<Boot>();
				if (boots50.Length > 0 && sl.TryGetFloatValue("pipeForce", out value))
				{
					foreach (Boot boot in boots50)
					{
						boot.force = value;
					}
				}
				break;

			case 51: // redCircle
				StickyWheel w51 = GetComponentInChildren<StickyWheel>();
				if (w51)
				{
					if (sl.TryGetFloatValue("stickyWheelAngularVelocity", out value))
					{
						w51.angularVelocity = value;
					}

					if (sl.TryGetFloatValue("stickyWheelRadius", out value))
					{
						w51.radius = value;
					}
					
					if (sl.TryGetFloatValue("stickyWheelHelpForce", out value))
					{
						w51.helpForce = value;
					}
				}

				break;
		}

		// This runs after the prefab cases, so common physics keys override any friction just set
		// for books.
		if (rigidbody)
		{
			Collider collider = this.collider;
			// Uses the object's own solid collider when it has one; otherwise every non-trigger
			// collider among its children is configured.
			if (collider && !collider.isTrigger)
			{
				_SetPhysicMaterial(sl, collider);
			}
			else
			{
				foreach (Collider i in this.GetComponentsInChildren<Collider>())
				{
					if (!i.isTrigger)
					{
						_SetPhysicMaterial(sl, i);
					}
				}
			}
		}
	}

    private void _SetPhysicMaterial(SettingsList sl, Collider col)
    {
		PhysicMaterial pmat = col.material;
        float value;

		// Keys include the prefab id; prefab 8 reads physics8DynamicFriction.
		if (sl.TryGetFloatValue("physics" + prefabId + "DynamicFriction", out value))
		{
			pmat.dynamicFriction = value;
		}
		
		if (sl.TryGetFloatValue("physics" + prefabId + "StaticFriction", out value))
		{
			pmat.staticFriction = value;
		}
		
		if (sl.TryGetFloatValue("physics" + prefabId + "Bounciness", out value))
		{
			pmat.bounciness = value;
		}

		string svalue;

		if (sl.TryGetStringValue("physics" + prefabId + "FrictionCombine", out svalue))
		{
			// The string must name a PhysicMaterialCombine member exactly, or Enum.Parse throws.
			pmat.frictionCombine = (PhysicMaterialCombine)Enum.Parse(typeof(PhysicMaterialCombine), svalue);
		}

		if (sl.TryGetStringValue("physics" + prefabId + "BounceCombine", out svalue))
		{
			pmat.bounceCombine = (PhysicMaterialCombine)Enum.Parse(typeof(PhysicMaterialCombine), svalue);
		}
    }
}
