/*
 * Declares a callback that receives a loaded UnityEngine Texture2D.
 */
using UnityEngine;

public delegate void OnTextureLoadDelegete( Texture2D texture );
