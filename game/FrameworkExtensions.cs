/*
 * Null checks that follow Unity's rule for engine objects: a destroyed UnityEngine.Object counts
 * as null. Usable as extension methods or called as FrameworkExtensions.IsNotNull(x).
 */
public static class FrameworkExtensions
{
	public static bool IsNull(this object obj)
	{
		if (obj is UnityEngine.Object unityObject)
			return unityObject == null;
		return obj == null;
	}

	public static bool IsNotNull(this object obj)
	{
		return !obj.IsNull();
	}
}
