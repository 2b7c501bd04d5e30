/*
 * Receives pointer messages and forwards them to the cat objects listed by
 * BaseSceneCatsController. A click goes to the first active object under the cursor. The first
 * drag locks onto such an object and keeps sending it drags until release. Release reaches the
 * locked object through OnPress, the Fire1 check in Update or OnDisable, and then clears the lock.
 */
using UnityEngine;

public class CatInteractionScript : MonoBehaviour
{
    private BaseSceneCatsController _baseSceneCatsController;
    private CatInteractiveObject _occupied;

    public bool disabled;

    private bool _prevFire1;

    void Start()
    {
        _baseSceneCatsController = FindObjectOfType<BaseSceneCatsController>();
        _baseSceneCatsController.InterScript = this;
    }
    
    void OnHover(bool isOver)
    {
    }

    void OnPress(bool pressed)
    {
        if(disabled)
            return;
        
        if(_occupied != null) {
            _occupied.OnPress(pressed);

            if (!pressed) {
                // Clearing on release lets the next drag pick a new object.
                _occupied = null;
            }
        }
    }

    void Update() {
        // Sends a release when Fire1 goes from held to not held, so the locked object is freed
        // even when no press message arrives.
        if(_prevFire1 && !InputUtil.IsFire1()) {
            OnPress(false);
        }

        _prevFire1 = InputUtil.IsFire1();
    }

    void OnClick()
    {
        if(disabled)
            return;
        
        _DelegateEvent(x => x.OnClick());
    }

    void OnDoubleClick()
    {
    }

    void OnSelect(bool selected)
    {
    }

    void OnDrag(Vector2 delta)
    {
        if(disabled)
            return;
        
        if(_occupied != null) {
            _occupied.OnDrag(delta);
        }
        else {
            _occupied = _DelegateEvent(x => x.OnDrag(delta));
        }
    }

    void OnDrop(GameObject go)
    {
    }
    
    void OnSubmit() 
    {
    }
    
    void OnScroll(float delta)
    {
    }

    void OnDisable() 
    {
        if(_occupied != null) {
            _occupied.OnPress(false);
            _occupied = null;
        }
    }
    
    private CatInteractiveObject _DelegateEvent(System.Action<CatInteractiveObject> action)
    {
        // The first active object in the controller's order whose IsHit is true gets the event.
        // Returns null when none is hit.
        foreach (var catObj in _baseSceneCatsController.GetAllInteractiveObjects()) {
            if (NGUITools.GetActive(catObj.gameObject) 
                && catObj.IsHit()) {
                action(catObj);
                return catObj;
            }
        }
        return null;
    }
}
