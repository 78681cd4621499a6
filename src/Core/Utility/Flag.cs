/*
 * Stores enum flags as bits of one UInt64, converting each enum value and applying OR, AND-NOT,
 * XOR or plain assignment to that single value.
 */
namespace Core.Utility
{
	using System;
	
	public sealed class Flag<TEnum> where TEnum : struct
	{
		private UInt64 setFlags;
		
		public Flag ()
		{
			this.Clear ();
		}
		
		public void Clear ()
		{
			this.setFlags = 0;
		}
		
		public void Add (TEnum f)
		{
			this.setFlags |= Convert.ToUInt64 (f);
		}
		
		public void Set (TEnum f)
		{
			this.setFlags = Convert.ToUInt64 (f);
		}
		
		public void Delete (TEnum f)
		{
			this.setFlags &= ~Convert.ToUInt64 (f);
		}
		
		public void Change (TEnum f)
		{
			this.setFlags ^= Convert.ToUInt64 (f);
		}
		
		public bool Check (TEnum f)
		{
			var check = Convert.ToUInt64 (f);	
			// A zero value is never reported as set; otherwise every bit of f must be present, so
			// with 0b0110 stored, 0b0010 passes but 0b0011 fails.
			if (check == 0) {
				return false;
			}
			if ((this.setFlags & check) == check) {
				return true;
			}
			return false;
		}

		public UInt64 GetValue ()
		{
			return this.setFlags;
		}
	}

}
