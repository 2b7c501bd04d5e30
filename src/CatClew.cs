/*
 * A draggable clew taken from a shared pool, which is created on first use. While dragged it turns
 * kinematic and eases toward the pointer's point on the plane through its own position, with z
 * pinned to dragZ and y held at or above minY. A smoothed momentum is built from the pointer's
 * motion between frames. On release that momentum, flattened in z and scaled by 50, is applied as
 * a velocity change. When not dragged and isJumping is set, it hops whenever it rests at minY.
 */
using UnityEngine;

public class CatClew : CatInteractiveObject
{
	private static ObjectPooler _clewPooler;
	
	public bool interactive;
	public bool isJumping;
	public float dragZ;
	public float minY;
	
	bool _isDragged;
	bool _isFirePrevUpdate;

    public static CatClew GetFreeClew()
    {
        if (_clewPooler == null)
        {
            GameObject clewObj = GameObject.Instantiate(Resources.Load("ClewPooler")) as GameObject;
            _clewPooler = clewObj.GetComponent<ObjectPooler>();
        }

        GameObject go = _clewPooler.GetPooledObject();
        go.name = "Clew";

        return go.GetComponent<CatClew>();
    }

    /// <summary>
    /// Destroys the object instead when no pool exists yet.
    /// </summary>
    public static void ReturnClew(CatClew clew)
    {
        if (_clewPooler != null)
        {
            _clewPooler.ReturnPooledObject(clew.gameObject);
        }
        else
        {
            GameObject.Destroy(clew.gameObject);
        }
    }

	Vector3 _prevMousePosition;
	Vector3 _momentum;
	
	public override bool IsHit()
	{
		return interactive && _IsHit(collider);
	}
	
    public override void OnClick()
    {
        Debug.Log(name + " OnClick");
    }

    public override void OnDrag(Vector2 delta)
    {
        rigidbody.isKinematic = true;
        _isDragged = true;
    }

    public override void OnPress(bool pressed)
    {
        if (!pressed)
        {
            _isDragged = false;
            rigidbody.isKinematic = false;
            rigidbody.WakeUp();
            _momentum.z = 0;
            rigidbody.AddForce(_momentum * 50, ForceMode.VelocityChange);
        }
    }

    void Update()
    {	
		if(!interactive)
		{
			return;
		}
		
        if (_isDragged)
        {
			Vector3 newPosition = _GetRoomPosition(Input.mousePosition);
			newPosition.y = Mathf.Max(minY, newPosition.y);
            newPosition.z = dragZ;
			// Eases toward the pointer instead of snapping. At 60 fps the factor 12 × deltaTime
			// covers 20% of the gap per frame.
			transform.position = Vector3.Lerp(transform.position, newPosition, 12.0f * Time.deltaTime);
			_CalculateMomentum();
        }
		else
		{
			if(isJumping)
			{	
				rigidbody.isKinematic = false;
				
				if(Mathf.Abs(transform.position.y - minY) < 0.01f)
				{
					rigidbody.AddForce(Vector3.up * Time.deltaTime * 200, ForceMode.VelocityChange);
				}
			}
		}
		
		// Recorded every frame, even when not dragging, so the first drag frame's delta starts
		// from the previous frame's pointer.
		_prevMousePosition = Input.mousePosition;
    }
	
	void _CalculateMomentum()
	{
		Vector3 delta = _isDragged ? _GetRoomPosition(Input.mousePosition) - _GetRoomPosition(_prevMousePosition) : Vector3.zero;
		
		// Blends in 10% of this frame's delta, then decays by 1%, so a short flick still leaves
		// momentum at release.
		_momentum = Vector3.Lerp(_momentum, delta, 0.1f);
		_momentum *= 0.99f;
	}
	
	bool _IsHit(Collider col)
    {
        RaycastHit rHit;
        
        if (col.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out rHit, 100.0f))
        {
            return true;
        }

        return false;
    }
	
	Vector3 _GetRoomPosition(Vector3 mousePosition)
	{
		Plane plane = new Plane(Vector3.forward, transform.position);
		
		Ray r = Camera.main.ScreenPointToRay(mousePosition);
		
		float enter;
		if(plane.Raycast(r, out enter))
		{
			return r.GetPoint(enter);
		}
		else
		{
			// Returns zero when the ray misses the plane.
			return Vector3.zero;
		}
	}
}
