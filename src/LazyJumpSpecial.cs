/*
 * Plays a jump clip with a jump sound 1.5 s in. Once the clip has passed 1.2 s, each frame pulls
 * the cat toward the sleep position: X closes 12.5% and Y 10% of the remaining gap, Z stays
 * unchanged, and rotation eases 10% toward identity, so the approach slows as it nears.
 */
using UnityEngine;

public class LazyJumpSpecial : CatSimpleAnimAction
{
  private Vector3 _sleepPosition;

  public LazyJumpSpecial(CatControllerNew cat, string animationName, Vector3 sleepPosition, float fadeLength = 0.5f, float fadeLenghtNext = 0.5f, string additionalAnimName = "", bool notInterruptible = false)
    : base(cat, animationName, fadeLength, fadeLenghtNext, additionalAnimName, notInterruptible, null, -1f, 1f, false, null, true)
  {
    _sleepPosition = sleepPosition;
    _clipName = "CatSound_jump";
    _clipVolumeFactor = 1f;
    _clipDelay = 1.5f;
  }

  public override void Update()
  {
    base.Update();
    if (!Cat.catAnimation.IsPlaying(_animationName) || (double) Cat.catAnimation[_animationName].time <= 1.20000004768372)
      return;
    Vector3 position = Cat.transform.position;
    Vector3 vector3 = position;
    vector3.x = Mathf.Lerp(position.x, _sleepPosition.x, 0.125f);
    vector3.y = Mathf.Lerp(position.y, _sleepPosition.y, 0.1f);
    Cat.transform.rotation = Quaternion.Lerp(Cat.transform.rotation, Quaternion.identity, 0.1f);
    Cat.transform.position = vector3;
  }
}
