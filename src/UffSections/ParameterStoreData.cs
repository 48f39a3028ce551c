/*
 * Holds one parameter store entry: a header struct naming the parameter, a 32-bit data word, and a
 * format word whose low bytes carry unit and display format. The Header property packs the header
 * fields into a single 32-bit value. The typed constructors fill the header, store the data as an
 * unsigned word and set the format bytes through the Unit and DisplayFormat setters.
 */
using System;

namespace UffTool.UffSections
{
    public class ParameterStoreData
    {
        public dataHeader DataHeader;


        private UInt32 mData;

        public UInt32 Data // 4 bytes of data that goes into the store
        {
            get { return mData; }
            set { mData = value; }
        }

        // 2 (Byte0) for Unit
        // 1    (Byte1) for display format
        // 1 (Byte2) for SAP Numbering
        private UInt32 mValueFormatInfo;

        public UInt32 ValueFormatInfo
        {
            get { return mValueFormatInfo; }
            private set { mValueFormatInfo = value; }
        }


        public UInt32 Header
        {
            get
            {
                // Packing puts data type in bits 24–31, source in 16–23, group in 8–15 and index
                // in 0–7. For example, index 5, group 2, source 1 and type 3 give 0x03010205.
                UInt32 hdr = DataHeader.ParameterIndex;

                hdr |= (UInt32)((Byte)DataHeader.DataType) << 24;
                hdr |= (UInt32)DataHeader.ParameterGroup << 8;
                hdr |= (UInt32)DataHeader.ParameterSource << 16;

                return hdr;
            }
        }

        

        public byte Unit // LSB of ValueFormat Info
        {
            get { return (byte)ValueFormatInfo; }
            // Only the low byte is cleared and replaced, so display format and the higher bytes
            // survive. For example, 0x00010203 with unit 0x09 becomes 0x00010209.
            set { ValueFormatInfo = (ValueFormatInfo & ~0xFFu) | value; }
        }

        public byte DisplayFormat // 2nd LSB of ValueFormat Info
        {
            get { return (byte)(ValueFormatInfo >> 8); }
            // The byte is promoted to int before shifting, so no bits are lost. Only bits 8–15 are
            // cleared and replaced.
            set { ValueFormatInfo = (ValueFormatInfo & ~0xFF00u) | (UInt32)(value << 8); }
        }

        [Obsolete("This contructor is for testing purposes only")]
        public ParameterStoreData(int header, int[] data, int dataLength)
        {
            // Decodes the packed header the same way Header encodes it: index from the low byte,
            // group from bits 8–15 and type from the top byte. The source byte is not read.
            DataHeader.ParameterIndex = (byte)header;

            DataHeader.DataType = (ValueDataType)(header >> 24);

            DataHeader.ParameterGroup = (byte)(header >> 8);
        }

        public ParameterStoreData(byte index, byte group, ValueDataType dataType,
            byte paramSrc, UInt32 data, byte unit, byte displayForm)
        {
            DataHeader.ParameterIndex = index;

            DataHeader.ParameterGroup = group;

            DataHeader.DataType = dataType;

            DataHeader.ParameterSource = paramSrc;

            Data = data;

            // ValueFormatInfo starts at zero, so after these two setters bits 16–31 remain zero.
            Unit = unit;

            DisplayFormat = displayForm;
        }

        /// <summary>
        /// Create a Version 0C parameter store value which contains SAP numbering
        /// </summary>
        /// <param name="index"></param>
        /// <param name="group"></param>
        /// <param name="dataType"></param>
        /// <param name="paramSrc"></param>
        /// <param name="data"></param>
        /// <param name="unit"></param>
        /// <param name="displayForm"></param>
        /// <param name="sapNbrForm"></param>
        public ParameterStoreData(byte index, byte group, ValueDataType dataType,
            byte paramSrc, UInt32 data, byte unit, byte displayForm, byte sapNbrForm)
        {
            DataHeader.ParameterIndex = index;

            DataHeader.ParameterGroup = group;

            DataHeader.DataType = dataType;

            DataHeader.ParameterSource = paramSrc;

            Data = data;

            Unit = unit;

            DisplayFormat = displayForm;

            // The SAP numbering byte lands in bits 16–23, and only for E_LEGACY_NOT_USED. For any
            // other type that byte stays zero.
            if (dataType == ValueDataType.E_LEGACY_NOT_USED) ValueFormatInfo |= (UInt32)sapNbrForm << 16;
        }


        public ParameterStoreData(byte index, byte group, ValueDataType dataType,
            byte paramSrc, Int32 data, byte unit, byte displayForm)
        {
            DataHeader.ParameterIndex = index;

            DataHeader.ParameterGroup = group;

            DataHeader.DataType = dataType;
            
            DataHeader.ParameterSource = paramSrc;

            // Copies the signed bit pattern unchanged rather than converting the value. For
            // example, -1 becomes 0xFFFFFFFF.
            byte[] dataBytes = BitConverter.GetBytes(data);
            Data = BitConverter.ToUInt32(dataBytes, 0);

            Unit = unit;

            DisplayFormat = displayForm;
        }

        public ParameterStoreData(byte index, byte group, ValueDataType dataType,
            byte paramSrc, float data, byte unit, byte displayForm)
        {
            DataHeader.ParameterIndex = index;

            DataHeader.ParameterGroup = group;

            DataHeader.DataType = dataType;

            DataHeader.ParameterSource = paramSrc;

            // Stores the float's IEEE 754 bit pattern. For example, 1.0f becomes 0x3F800000.
            byte[] dataBytes = BitConverter.GetBytes(data);
            Data = BitConverter.ToUInt32(dataBytes, 0);

            Unit = unit;

            DisplayFormat = displayForm;
        }
    }



}
