using System;
using System.Buffers.Binary;

namespace UffTool.UffSections
{
    /// <summary>
    /// Helpers shared by the sections.
    /// </summary>
    internal static class Globals
    {
        /// <summary>
        /// Returns the bit field of bitCount bits starting at firstBit.
        /// </summary>
        internal static int GetBits(int value, int firstBit, int bitCount)
        {
            return (value >> firstBit) & ((1 << bitCount) - 1);
        }

        /// <summary>
        /// Raises the message as an exception.
        /// </summary>
        internal static void Error(string message)
        {
            throw new Exception(message);
        }
    }

    /// <summary>
    /// CRC-16/MODBUS: reflected polynomial 0xA001, initial value 0xFFFF.
    /// </summary>
    internal class Crc16
    {
        /// <summary>
        /// Checksum of the bytes.
        /// </summary>
        internal ushort ComputeChecksum(byte[] bytes)
        {
            ushort crc = 0xFFFF;

            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// Checksum of the words' little-endian bytes.
        /// </summary>
        internal uint ComputeUInt32Checksum(uint[] words)
        {
            byte[] bytes = new byte[words.Length * 4];

            for (int i = 0; i < words.Length; i++)
            {
                BinaryPrimitives.WriteUInt32LittleEndian(bytes.AsSpan(i * 4), words[i]);
            }
            return ComputeChecksum(bytes);
        }
    }
}
