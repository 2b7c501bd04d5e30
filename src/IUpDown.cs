/*
 * Declares an internal contract that takes an integer up/down value and reports the arrows offset
 * as a Vector2.
 */
using UnityEngine;

internal interface IUpDown {
    void SetUpDown( int value );
    Vector2 GetArrowsOffset();
}
