/*
 * Stores boolean flags as bits in int arrays, 31 flags per element: a flag with enum value v lives
 * in element v / 31 at bit v % 31. Flag values address the per-save m_GameData.m_BitFlagArray, and
 * Achievement values address the shared m_CommonData.m_CommonFlagBitArray, both reached through
 * GManager.instance. Each Flag method computes the index and mask, then passes the array element
 * by ref to Change or Undo, or by value to Check; the by-ref calls write straight into the array
 * slot.
 */
namespace ZaldaLia
{
	public static class BitCalculator
	{
		public static int GetIndex(int num)
		{
			// Example: value 40 maps to element 1.
			return num / 31;
		}

		public static int GetBit(int num)
		{
			// Returns 1 << (num % 31), so value 40 gives bit 9, mask 512. Bit 31, the sign bit, is
			// never used, which keeps Check's > 0 test valid. A negative num gives a negative
			// remainder and reaches the default mask 0, which Check reads as unset and Change
			// leaves without effect.
			switch (num % 31)
			{
				case 0:
					return 0b0000_0000_0000_0000_0000_0000_0000_0001;
				case 1:
					return 0b0000_0000_0000_0000_0000_0000_0000_0010;
				case 2:
					return 0b0000_0000_0000_0000_0000_0000_0000_0100;
				case 3:
					return 0b0000_0000_0000_0000_0000_0000_0000_1000;
				case 4:
					return 0b0000_0000_0000_0000_0000_0000_0001_0000;
				case 5:
					return 0b0000_0000_0000_0000_0000_0000_0010_0000;
				case 6:
					return 0b0000_0000_0000_0000_0000_0000_0100_0000;
				case 7:
					return 0b0000_0000_0000_0000_0000_0000_1000_0000;
				case 8:
					return 0b0000_0000_0000_0000_0000_0001_0000_0000;
				case 9:
					return 0b0000_0000_0000_0000_0000_0010_0000_0000;
				case 10:
					return 0b0000_0000_0000_0000_0000_0100_0000_0000;
				case 11:
					return 0b0000_0000_0000_0000_0000_1000_0000_0000;
				case 12:
					return 0b0000_0000_0000_0000_0001_0000_0000_0000;
				case 13:
					return 0b0000_0000_0000_0000_0010_0000_0000_0000;
				case 14:
					return 0b0000_0000_0000_0000_0100_0000_0000_0000;
				case 15:
					return 0b0000_0000_0000_0000_1000_0000_0000_0000;
				case 16:
					return 0b0000_0000_0000_0001_0000_0000_0000_0000;
				case 17:
					return 0b0000_0000_0000_0010_0000_0000_0000_0000;
				case 18:
					return 0b0000_0000_0000_0100_0000_0000_0000_0000;
				case 19:
					return 0b0000_0000_0000_1000_0000_0000_0000_0000;
				case 20:
					return 0b0000_0000_0001_0000_0000_0000_0000_0000;
				case 21:
					return 0b0000_0000_0010_0000_0000_0000_0000_0000;
				case 22:
					return 0b0000_0000_0100_0000_0000_0000_0000_0000;
				case 23:
					return 0b0000_0000_1000_0000_0000_0000_0000_0000;
				case 24:
					return 0b0000_0001_0000_0000_0000_0000_0000_0000;
				case 25:
					return 0b0000_0010_0000_0000_0000_0000_0000_0000;
				case 26:
					return 0b0000_0100_0000_0000_0000_0000_0000_0000;
				case 27:
					return 0b0000_1000_0000_0000_0000_0000_0000_0000;
				case 28:
					return 0b0001_0000_0000_0000_0000_0000_0000_0000;
				case 29:
					return 0b0010_0000_0000_0000_0000_0000_0000_0000;
				case 30:
					return 0b0100_0000_0000_0000_0000_0000_0000_0000;
				default:
					return 0b0000_0000_0000_0000_0000_0000_0000_0000;
			}
		}
		
		public static bool Check(int data, int bit)
		{
			// A nonzero AND means the bit is set; with only bits 0–30 in use, the result cannot be
			// negative.
			if ((data & bit) > 0)
			{
				return true;
			}
			return false;
		}

		public static void Change(ref int data, int bit)
		{
			data |= bit;
		}

		public static void Undo(ref int data, int bit)
		{
			// Clears only the masked bit and leaves the others as they are.
			data &= ~bit;
		}

		public static bool FlagCheck(Flag flag)
		{
			int index = GetIndex((int)flag);
			int bit = GetBit((int)flag);
			
			return Check(GManager.instance.m_GameData.m_BitFlagArray[index], bit);
		}

		public static void FlagChange(Flag flag)
		{
			int index = GetIndex((int)flag);
			int bit = GetBit((int)flag);
			
			Change(ref GManager.instance.m_GameData.m_BitFlagArray[index], bit);
		}

		public static void FlagUndo(Flag flag)
		{
			int index = GetIndex((int)flag);
			int bit = GetBit((int)flag);
			
			Undo(ref GManager.instance.m_GameData.m_BitFlagArray[index], bit);
		}
		
		public static void FlagSwitch(Flag flag)
		{
			int index = GetIndex((int)flag);
			int bit = GetBit((int)flag);
			
			// Toggles: sets the bit if it is clear, otherwise clears it.
			if (!Check(GManager.instance.m_GameData.m_BitFlagArray[index], bit))
			{
				Change(ref GManager.instance.m_GameData.m_BitFlagArray[index], bit);
				return;
			}
			Undo(ref GManager.instance.m_GameData.m_BitFlagArray[index], bit);
		}
		
		
		/// <summary>
		/// Achievement flags have only check and set here, so nothing in this class clears an
		/// achievement. An index past the array that CommonData allocates throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static bool FlagCheck(Achievement flag)
		{
			int index = GetIndex((int)flag);
			int bit = GetBit((int)flag);
			
			return Check(GManager.instance.m_CommonData.m_CommonFlagBitArray[index], bit);
		}
		
		public static void FlagChange(Achievement flag)
		{
			int index = GetIndex((int)flag);
			int bit = GetBit((int)flag);
			
			Change(ref GManager.instance.m_CommonData.m_CommonFlagBitArray[index], bit);
		}
	}
}
