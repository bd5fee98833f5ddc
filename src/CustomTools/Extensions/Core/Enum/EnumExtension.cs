using System;
using System.Linq;

namespace CustomTools.Extensions.Core.Enum
{
	public static class EnumExtension
	{
		/// <summary>
		/// Determines if the provider bitfield value shares any of the bits that are set in the specified bitfield
		/// </summary>
		/// <param name="e">The Enum extended</param>
		/// <param name="value">Values to check</param>
		public static bool Contains(this System.Enum e, System.Enum value) 
		{
			// Both values must be the same enum type, or ArgumentException is thrown.
			if(e.GetType() != value.GetType())
			{
				throw new System.ArgumentException("Type mismatch");
			}

			// Signed underlying types are widened to Int64 and unsigned ones to UInt64, so the
			// conversion always fits.
			switch (e.GetTypeCode())
			{
			case System.TypeCode.SByte:
			case System.TypeCode.Int16:
			case System.TypeCode.Int32:
			case System.TypeCode.Int64:
				// True when any bit is shared: with A = 1, B = 2, (A|B).Contains(B|4) is true
				// through bit 2. A value of 0 always gives false.
				return (System.Convert.ToInt64(e) & System.Convert.ToInt64(value)) != 0L;
			case System.TypeCode.Byte:
			case System.TypeCode.UInt16:
			case System.TypeCode.UInt32:
			case System.TypeCode.UInt64:
				return (System.Convert.ToUInt64(e) & System.Convert.ToUInt64(value)) != 0UL;
			default:
				throw new System.InvalidOperationException(string.Format("The comparison of the type {0} is not implemented.", e.GetType().Name));
			}
		}

		/// <summary>
		/// Determines if the provider bitfield value contains any of the values that are set in the specified bitfield
		/// </summary>
		/// <param name="e">The Enum extended</param>
		/// <param name="values">Values to check</param>
		/// <returns></returns>
		public static bool ContainsAny(this System.Enum e, params System.Enum[] values) 
		{
			// Returns true on the first value that shares a bit; an empty list gives false.
			if(values.IsNull()) throw new NullReferenceException();

			foreach (System.Enum value in values)
			{
				if (e.Contains(value))
					return true;
			}
			return false;
		}

		public static bool ContainsAll(this System.Enum e, params System.Enum[] values)
		{
			if (values.IsNull()) throw new NullReferenceException();
			// Starts true, so an empty list gives true. Every value is checked without stopping
			// early, so a type mismatch in any of them throws.
			bool contains = true;

			foreach (System.Enum value in values)
			{
				contains &= e.Contains(value);
			}
			return contains;
		}



	}
}
