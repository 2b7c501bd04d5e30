/*
 * Numbered physics layer constants, plus helpers that combine layer numbers into bit masks or into
 * their complements.
 */
using UnityEngine;

public static class Layers
{
	public const int LayerDefault = 0;
	public const int LayerKitten = 8;
	public const int LayerRoom = 11;
	public const int LayerMovable = 12;
	public const int LayerBall = 14;
	public const int LayerBoot = 15;
	public const int LayerRope = 16;
	public const int LayerFrontWall = 17;
	public const int LayerMovableFixed = 18;
	public const int LayerMovableRopeCollision = 19;
	public const int LayerCatClewCollision = 21;
	public const int LayerCatClew = 22;
	public const int LayerMovableDoor = 24;
	public const int LayerMovableCat = 25;
	
	public static int LayerMask(params int[] list)
	{
		int mask = 0;
		
		foreach(var i in list)
		{
			// Each layer adds bit 1 << layer; layers 8 and 11 give 256 + 2048 = 2304. Because the
			// bits are added, listing a layer twice changes the result.
			mask += (1 << i);
		}
		
		return mask;
	}
	
	public static int ExcludeLayersMask(params int[] list)
	{
		int mask = 0;
		
		foreach(var i in list)
		{
			mask += (1 << i);
		}
		
		// The complement selects every layer except the listed ones.
		return ~mask;
	}
	
	public static int ExcludeFrontWall()
	{
		return ~LayerMask(LayerFrontWall);
	}
}
