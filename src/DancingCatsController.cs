/*
 * Runs a timed dance show. Init picks the room's dance clip and music, fills each dancer slot with
 * a pooled cat, starts the music and enables Update. Update calls End once one music length has
 * passed. End returns the cats to the pool, restores the game music, runs the close callback and
 * hides the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dancing cats controller.
/// </summary>
public class DancingCatsController : MonoBehaviour {
  	public DancingCatController[] cats;
	public string[] catsDanceAnimNames;
	public AudioClip[] musicClips;	

	public AudioSource audioSource;

	public bool test;

    public GameObject goAvatar;
    public UITexture rTexture;

	float _endTime;

    CatPooler _catPooler;

    System.Action _onClose;

    void Awake() {
    }

    public void Init(int roomNum, CatPooler catPooler, System.Action onClose = null) {
        NGUITools.SetActive(goAvatar, true);

        _catPooler = catPooler;

        if (_catPooler == null) {
            _catPooler = gameObject.AddComponent<CatPooler>();
        }

		// roomNum is 1-based: room 1 reads index 0 of catsDanceAnimNames and musicClips, so both
		// arrays need at least roomNum entries.
		int index = roomNum - 1;

		string danceanimName = catsDanceAnimNames[index];
		
		AudioClip musicClip = musicClips[index];
		
		for (int i = 0; i < cats.Length; i++) {
			DancingCatController c = cats[i];			
			
			CatItem catItem = CatCustomizationKit.Instance.GetItemByNameKey(c.modelKey);
			// A slot gets a cat only when test is set or the item is selectable. Dance is still
			// called for the other slots, but it returns early when the slot holds no cat.
			if (test || catItem.Selectable(true, true)) {
                c.SetupCatController(_catPooler.GetPooledCat(c.modelKey));
			}
			
			c.Dance(danceanimName);
            StartCoroutine(_TempFix(c));
		}
				
		PlayMusic(musicClip);
		
		// The show ends after one clip length even though the clip loops; for example, a 30 s clip
		// started at Time.time 100 ends the show at 130.
		_endTime = Time.time + musicClip.length;

        _onClose = onClose;

		enabled = true;
	}

    /// <summary>
    /// Moves the cat 8 units to the left for one frame, then back to its parent's origin.
    /// </summary>
    IEnumerator _TempFix(DancingCatController cat)          
    {
        if (cat)
        {
            cat.transform.localPosition = new Vector3(-8, 0, 0);
            yield return null;
            cat.transform.localPosition = Vector3.zero;
        }
    }

    public void End() {
		foreach (var c in cats) {
            // Slots that never got a cat return null here and are skipped, so only pooled cats go
            // back to the pool.
            CatControllerNew cc = c.RemoveCat();
            if (cc) {
                _catPooler.ReturnPooledCat(cc);
            }
		}
				
		StopMusic();

        NGUITools.SetActive(goAvatar, false);

        if (_onClose != null) {
            _onClose();
        }

        GUIManager.Instance.HidePanel(gameObject);
    }

    void Update() {
		if (Time.time > _endTime) {
			enabled = false;
            End();
		}
	}

	public void PlayMusic(AudioClip musicClip) {
		// Game music is scaled down to 0.01 while the dance music plays; StopMusic sets it back to
		// 1.
		SoundUtil.Instance.gameMusic.SetVolumeFactor(0.01f, true);
		audioSource.clip = musicClip;
		audioSource.loop = true;
		SoundUtil.Instance.PlaySoundLoop(audioSource, 1f);
	}
		
	public void StopMusic() {
		SoundUtil.Instance.StopPlaySound(audioSource);
		SoundUtil.Instance.gameMusic.SetVolumeFactor(1, false);
	}
}
