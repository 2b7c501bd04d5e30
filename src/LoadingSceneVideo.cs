/*
 * Waits three seconds, then starts loading the Menu scene asynchronously.
 */
using UnityEngine;
using System.Collections;

public class LoadingSceneVideo : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return new WaitForSeconds(3.0f);
        ApplicationUtil.Instance.LoadLevelAsync("Menu", false, false);
    }
}
