// Stand-in for the Ultimate Rope Editor asset (UltimateRopeLink component): marks each link object
// that UltimateRope.Regenerate makes, so that scripts can tell rope links from other bodies.
using UnityEngine;

public class UltimateRopeLink : MonoBehaviour
{
}
