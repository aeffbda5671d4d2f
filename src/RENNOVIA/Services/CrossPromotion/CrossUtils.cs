/*
 * Renderer bounds helpers that catch every exception, such as one from a null or destroyed
 * renderer, log a warning only in debug builds, and return empty bounds or a zero vector instead.
 * Callers therefore can't tell a failure from an object of zero size. The GameObject overloads go
 * through GetRendBounds(Renderer).
 */
using System;
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
	public static class CrossUtils
	{
		public static Bounds GetRendBounds(Renderer rend)
		{
			try
			{
				return rend.bounds;
			}
			catch (Exception ex)
			{
				if (Debug.isDebugBuild)
					Debug.LogWarning("GetRendBounds() failed! " + ex + " At " + Time.time);
				return new Bounds();
			}
		}

		public static Bounds GetRendBounds(GameObject obj)
		{
			try
			{
				// A missing Renderer fails inside the inner overload and is caught there; a null
				// obj fails here and is caught by this method.
				return GetRendBounds(obj.GetComponent<Renderer>());
			}
			catch (Exception ex)
			{
				if (Debug.isDebugBuild)
					Debug.LogWarning("GetObjRend() failed! " + ex + " At " + Time.time);
				return new Bounds();
			}
		}

		public static Vector3 GetRendSize(GameObject obj, bool takeScaleAway = false)
		{
			try
			{
				Vector3 size = GetRendBounds(obj).size;
				// Bounds are in world space and are divided by the object's own localScale; e.g.
				// size (4,2,1) with scale (2,2,1) gives (2,1,1). A zero scale component gives
				// infinity or NaN, not an exception.
				if (takeScaleAway)
				{
					Vector3 scale = obj.transform.localScale;
					size.x = size.x / scale.x;
					size.y = size.y / scale.y;
					size.z = size.z / scale.z;
				}
				return size;
			}
			catch (Exception ex)
			{
				if (Debug.isDebugBuild)
					Debug.LogWarning("GetRendSize() failed! " + ex + " At " + Time.time);
				return Vector3.zero;
			}
		}

		public static Bounds GetBoundsOfObjectGroupInWorldSpace(GameObject obj)
		{
			try
			{
				Renderer[] allRend = obj.GetComponentsInChildren<Renderer>();
				// With no renderers this index throws, which is caught and returns empty bounds;
				// the first renderer seeds the result even if its scale is zero.
				Renderer rend = allRend[0];
				Bounds resultBounds = rend.bounds;
				foreach (Renderer r in allRend)
				{
					if (r != rend)
					{
						// Renderers whose world X or Y scale is about zero are skipped so their
						// collapsed bounds don't stretch the group.
						if (Mathf.Approximately(r.transform.lossyScale.x, 0))
							continue;
						if (Mathf.Approximately(r.transform.lossyScale.y, 0))
							continue;
						resultBounds.Encapsulate(r.bounds);
					}
				}
				return resultBounds;
			}
			catch (Exception ex)
			{
				if (Debug.isDebugBuild)
					Debug.LogWarning("GetBoundsOfObjectGroupInWorldSpace() failed! " + ex + " At " + Time.time);
				return new Bounds();
			}
		}
	}
}
