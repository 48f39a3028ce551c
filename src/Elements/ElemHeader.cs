using System;
using System.Collections;
using System.IO;
using UffTool.Sections;
using UffTool.UffSections;

namespace UffTool.Elements
{
	/// <summary>
	/// Basis class for all data elements with headers in uff files.
	/// </summary>
	public abstract class ElemHeader
	{
		/// <summary>
		/// Size of the element header in 16-bit entities.
		/// </summary>
		public const int ElemHeaderSize16Bit = 2;

		/// <summary>
		/// Holds element type.
		/// </summary>
		protected internal eElementType Type;

		/// <summary>
		/// Holds size of element in 32-bit entities.
		/// </summary>
		protected ushort Size;

		/// <summary>
		/// 32-bit data entities.
		/// </summary>
		public uint[] Data;

		/// <summary>
		/// String type/subtype id.
		/// </summary>
		public abstract string NodeName { get; }

		/// <summary>
		/// Static informative string.
		/// </summary>
		public abstract string NodeInfo { get; }

		/// <summary>
		/// De-Serialization constructor.
		/// </summary>
		protected ElemHeader()
		{
		}


		/// <summary>
		/// Sets the element type and its base size in 16-bit units, without the variable part.
		/// </summary>
		protected void SetType(eElementType type)
		{
			Type = type;
			// Base sizes are in 16-bit units. Types not listed get 0, so their whole size has to
			// come from AllocData.
			Size = type switch
			{
				eElementType.Ready or eElementType.Reset => 2,
				eElementType.Group or eElementType.Raw32 or eElementType.Raw16 or eElementType.CLimitFloat
					or eElementType.CLimit32 => 8,
				eElementType.GenInt => 16,
				eElementType.FloatingPoint or eElementType.VirtualReal16 => 24,
				eElementType.VirtualReal => 20,
				eElementType.Par16Bit or eElementType.CScaleFloat or eElementType.CScaleVirtRealBoth => 14,
				eElementType.PackedBool => 12,
				eElementType.VirtualRealC or eElementType.GenIntC or eElementType.FloatingPointC or eElementType.ValuePtr
					or eElementType.BitPtr or eElementType.Par16BitC or eElementType.Hook or eElementType.CScaleVirtReal32 => 10,
				eElementType.List16 or eElementType.List32 => 4,
				eElementType.CScaleFw or eElementType.ListFw or eElementType.HookFw or eElementType.CLimitFw
					or eElementType.CScaleGenInt or eElementType.CLimit16 => 6,
				eElementType.CScaleGenInt16 => 5,
				_ => 0
			};
		}

		/// <summary>
		/// Adds the variable part, in 16-bit units, to the size, pads the size to whole 32-bit words and allocates Data.
		/// </summary>
		protected void AllocData(int variableSize)
		{
			// Rounds the total up to an even count of 16-bit units, so Data holds whole 32-bit
			// words: base 5 plus variable 2 gives 8, so Data gets 4 words. The cast to ushort
			// truncates totals above 65535. SetType must run first, since the base size is read
			// here.
			Size = (ushort)((Size + variableSize + 1) / 2 * 2);
			Data = new uint[Size / 2];
		}

		/// <summary>
		/// Text of the string table.
		/// </summary>
		protected static string GetText(int id)
		{
			return UffTool.UffSections.Helper.StringTable.GetText(id);
		}

		/// <summary>
		/// Gets the element type.
		/// </summary>
		public eElementType ElementType
		{
			get { return Type; }
		}


		/// <summary>
		/// Static check for non-legal partition index.
		/// </summary>
		protected static void CheckParIdx(ushort idx)
		{
			// Indices below 256 have group 0, and those are rejected.
			if (idx < 256)
			{
				throw new Exception("Partition index is not allowed to be < 256, actual index: " + idx);
			}
		}


		/// <summary>
		/// Get partition index.
		/// </summary>
		public static byte GetParIndex(ushort parIdx)
		{
			return (byte)parIdx;
		}

		/// <summary>
		/// Get partition group.
		/// </summary>
		public static byte GetGroup(ushort parIdx)
		{
			// High byte is the group and low byte the index: 0x0305 gives group 3 and index 5.
			return (byte)(parIdx >> 8);
		}

		/// <summary>
		/// De-serialize one element.
		/// </summary>
		/// <param name="r">Binary reader.</param>
		public virtual void DeSerialize(BinaryReader r)
		{	
		}

		/// <summary>
		/// Return first 4 fields as a string.
		/// </summary>
		protected string GetFirst4Fields(ref int i, uint[] myData)
		{
			ushort sec;
			string res;

			if (myData == null) return "";

			// Word 0 is never read here. Its low 16 bits are the partition index and its high 16
			// bits are the section id; for example, 0x00020105 gives index 261 and section 2.
			i = 1;
			sec = (ushort)myData[i];

			res = "Partition index: " + sec;
			// The post-increment comes only on the second read, so both halves come from the same
			// word.
			sec = (ushort)(myData[i++] >> 16);
			res = res + GetSectionID(sec) + GetFlags(myData[i++]) + Environment.NewLine +
					"Visible             " + myData[i++];
			return res;
		}

		/// <summary>
		/// Return first 5 fields as a string.
		/// </summary>
		protected string GetFirst5Fields(ref int i, uint[] myData)
		{
			if (myData == null) return "";

			i = 1;
			// GetFirst4Fields leaves i at 4, so this reads word 4 and leaves i at 5.
			return GetFirst4Fields(ref i, myData) + Environment.NewLine + 
				   "Visible             " + myData[i++];
		}

		/// <summary>
		/// Return first 9 fields as a string.
		/// </summary>
		protected string GetFirst9Fields(ref int i, uint[] myData)
		{
			string res;
			ushort sec;

			if (myData == null) return "";

			i = 1;
			res = GetFirst4Fields(ref i, myData);

			sec = (ushort)myData[i++];
			res = res + Environment.NewLine +
				   "Function type       " + sec + Environment.NewLine +
				   "Visible             " + myData[i++] + Environment.NewLine +
				   "Ord.Num of deriv.   " + myData[i++] + Environment.NewLine +
				   "Ord.Den of deriv.   " + myData[i];
			return res;
		}

		private static string GetSectionID(ushort b)
		{
			byte[] buf = new byte[2];
			buf[0] = (byte)b;
			buf[1] = (byte)(b >> 8);
			return Environment.NewLine + "         Bit groups: 15 - 8        7 - 0" + buf[0] + Environment.NewLine +
				   "            Word             " + buf[1];
		}

		private static string GetFlags(uint b)
		{
			// GetBytes follows machine byte order. On little-endian hosts bits[n] is bit n of b,
			// because BitArray puts bit 0 at the low bit of byte 0.
			byte[] data = BitConverter.GetBytes(b);
			BitArray bits = new BitArray(data);

            return 	Environment.NewLine +
					"Device              " + (UffTool.Sections.eInternalType)GetBits(data[0], 0, 4) + Environment.NewLine +
					"    Bit  8 :            Remote controlled modal test             " + bits[8] + Environment.NewLine +
					"    Bit  9 :            Transient capture mode                   " + bits[9] + Environment.NewLine +
					"    Bit 10 :            Windowing                                " + bits[10] + Environment.NewLine +
					"Unit                " + GetBits(data[1], 3, 3) + Environment.NewLine +
					"    Bit 14 :            Truncation                               " + bits[14] + Environment.NewLine +
					"    Bit 15 :            Shift                                    " + bits[15] + Environment.NewLine +
					"    Bit 21 :            " + bits[21] + Environment.NewLine +
					"    Bit 22 :            " + bits[22] + Environment.NewLine +
					"    Bit 25 :            " + bits[25] + Environment.NewLine +
					"    Bit 26 :            " + bits[26] + Environment.NewLine +
					"    Bit 27 :            " + bits[27] + Environment.NewLine +
					"    Bit 28 :            " + bits[28] + Environment.NewLine +
					"    Bit 29 :            " + bits[29] + Environment.NewLine +
				   	"    Bit 30 :            " + bits[30] + Environment.NewLine +
				   	"    Bit 31 :            " + bits[31];
		}

		/// <summary>
		/// Get bit-group.
		/// </summary>
		protected static int GetBits(byte b, int offset, int count)
		{
			// Masks count bits starting at offset: GetBits(0xB8, 3, 3) is 7.
			return (b >> offset) & ((1 << count) - 1);
		}

		/// <summary>
		/// Make even size 16-bit table.
		/// </summary>
		public ushort[] Make16BitTblEven(ushort[] tbl)
		{
			int addition = tbl.Length%2;

			int newLength = tbl.Length;
			if (addition == 1)
			{
				newLength++;
			}

			// A new array is always returned, even when the length is already even. An odd length
			// gets one trailing zero.
			ushort[] newTbl = new ushort[newLength];

			tbl.CopyTo(newTbl, 0);

			return newTbl;
		}

		/// <summary>
		/// Make odd size 16-bit table
		/// </summary>
		public ushort[] Make16BitTblUnEven(ushort[] tbl)
		{
			int addition = tbl.Length%2;

			int newLength = tbl.Length;
			if (addition == 1)
			{
				// An odd-length table is returned as the same instance. An even or empty one is
				// copied with one trailing zero.
				return tbl;
			}
			else
			{
				newLength++;
			}

			ushort[] newTbl = new ushort[newLength];

			tbl.CopyTo(newTbl, 0);

			return newTbl;
		}
	}
}
