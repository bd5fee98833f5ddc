using System;
using UnityEngine;

namespace CustomTools.Extensions.Core.LayerMask
{
    public static class LayerMaskExtension
    {
        /// <summary>
		/// True if mask contains layer
		/// </summary>
        /// <param name="mask">The LayerMask</param>
		/// <param name="layer">The layer to check</param>
		/// <returns>True if mask contains layer</returns>
		public static bool Contains(this UnityEngine.LayerMask mask, int layer)
		{
			// Layers run 0 to 31; the shift turns the index into the one bit the mask keeps for
			// that layer. An unknown layer name gives -1, which no mask contains.
			return layer >= 0 && ((1 << layer) & mask.value) != 0;
		}
		
		/// <summary>
		/// True if mask contains layerName
		/// </summary>
        /// <param name="mask">The LayerMask</param>
		/// <param name="layerName">The LayerName to check</param>
		/// <returns>True if mask contains layerName</returns>
		public static bool Contains(this UnityEngine.LayerMask mask, string layerName)
		{
			return mask.Contains(UnityEngine.LayerMask.NameToLayer(layerName));
		}
    }
}
