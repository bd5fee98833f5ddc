namespace CustomTools.Extensions.Core.Vector
{
    using UnityEngine;

	public static class VectorExtension
	{
        /// <summary>
		/// Translates Vector2 to Vector3
		/// </summary>
		/// <param name="v">The Vector2 instance</param>
		/// <returns>A Vector3 instance</returns>
	    public static Vector3 ToVector3(this Vector2 v, float z = 0.0f)
	    {
	        // The implicit conversion sets z to 0, so the requested z is written afterwards.
	        Vector3 vector = v;
	        vector.z = z;

	        return vector;
	    }
	    
	    /// <summary>
		/// Translates Vector2 to Vector4
		/// </summary>
		/// <param name="v">The Vector2 instance</param>
		/// <param name="z">Z position</param>
		/// <param name="w">W position</param>
		/// <returns>A Vector4 instance</returns>
	    public static Vector4 ToVector4(this Vector2 v, float z = 0.0f, float w = 0.0f)
	    {
            // The implicit conversion zeroes z and w; both are then set from the arguments.
            Vector4 vector = v;
            vector.z = z;
            vector.w = w;

            return vector;
        }

        /// <summary>
		/// Translates Vector3 to Vector2
		/// </summary>
		/// <param name="v">The Vector3 instance</param>
		/// <returns>A Vector2 instance</returns>
	    public static Vector2 ToVector2(this Vector3 v)
	    {
	        // The implicit conversion keeps x and y and drops z.
	        return v;
	    }
	    
	    /// <summary>
		/// Translates Vector3 to Vector4
		/// </summary>
		/// <param name="w">W position</param>
		/// <returns>A Vector4 instance</returns>
	    public static Vector4 ToVector4(this Vector3 v, float w = 0.0f)
	    {
            // The implicit conversion sets w to 0, so the requested w is written afterwards.
            Vector4 vector = v;
            vector.w = w;
            
            return vector;
        }

        /// <summary>
		/// Translates Vector4 to Vector2
		/// </summary>
		/// <param name="v">The Vector4 instance</param>
		/// <returns>A Vector2 instance</returns>
	    public static Vector2 ToVector2(this Vector4 v)
	    {
	        // Keeps x and y, dropping z and w.
	        return v;
        }
	    
	    /// <summary>
		/// Translates Vector4 to Vector3
		/// </summary>
		/// <param name="v">The Vector4 instance</param>
		/// <returns>A Vector3 instance</returns>
	    public static Vector3 ToVector3(this Vector4 v)
	    {
	        // Keeps x, y and z, dropping w.
	        return v;
	    }

        /// <summary>
		/// Gets the swaped Vector2
		/// </summary>
		/// <param name="v">The Vector2</param>
		/// <returns>A Vector2 instance</returns>
	    public static Vector2 GetSwap(this Vector2 v)
	    {
	        // Example: (1, 2) becomes (2, 1).
	        return new Vector2(v.y, v.x);
	    }
	}
}
