/*
 * Packs and unpacks the 32-bit header words of a parameter store and of an application-info
 * section. ParameterStoreHeader splits a UInt32 into three fields: a 16-bit parameter count in the
 * low half, a function byte in bits 16–23 and a source byte in bits 24–31. ToUInt32 puts them back
 * together. UffAppInfo reads the header, device id and device version in that order, then copies
 * the same three values into ClientData before it calls the base class. ApplInfoHeader keeps the
 * raw header word and derives the application type from its low half.
 */
using System;
using System.IO;
using System.Text;

namespace UffTool.UffSections
{
    public class ParameterStoreHeader
    {
        public ushort NumberOfParameters { get; internal set; }
        public const byte FUNC_NOFLASH = 0x01;
        public const byte FUNC_INTERNAL_VALUE = 0x02;
        public const byte FUNC_SKIP_PROTECTS = 0x04;
        public const byte FUNC_DEFAULT_VALUE = 0x08;
        public const byte FUNC_NO_STOP_IF_ERROR = 0x10;

        /// <summary>
        /// Each flag is a distinct bit, so adding them gives the same result as a bitwise OR. For
        /// example, 0x01 + 0x04 + 0x08 = 0x0D.
        /// </summary>
        public const byte FUNC_DEFVAL_NOFLASH = (FUNC_NOFLASH + FUNC_SKIP_PROTECTS + FUNC_DEFAULT_VALUE);
        public const byte FUNC_INTVAL_NOFLASH = (FUNC_NOFLASH + FUNC_INTERNAL_VALUE + FUNC_SKIP_PROTECTS);
        public const byte FUNC_INTVAL_FLASH = (FUNC_INTERNAL_VALUE + FUNC_SKIP_PROTECTS);

        public byte Function { get; set; }
        public byte UffSource { get; set; }

        public ParameterStoreHeader(UInt32 header)
        {
            // The cast keeps only the low 16 bits. For example, 0x010B0003 gives a count of 3, a
            // Function of 0x0B and a UffSource of 0x01.
            NumberOfParameters = (ushort)header;
            Function = (byte)(header >> 16);
            UffSource = (byte)(header >> 24);
        }

        public ParameterStoreHeader()
        {
            // With no arguments, the header uses the flag combination 0x07, a source of 1 and no
            // parameters.
            Function = FUNC_INTVAL_NOFLASH;
            UffSource = 1;
            NumberOfParameters = 0;
        }

        public ParameterStoreHeader(byte function, byte uffSource)
        {
            Function = function;
            UffSource = uffSource;
            NumberOfParameters = 0;
        }

        /// <summary>
        /// This reverses the UInt32 constructor: each field is ORed into its own bit range, so a
        /// header that is split and rebuilt comes out unchanged.
        /// </summary>
        public UInt32 ToUInt32()
        {
            UInt32 ret = 0;
            ret |= NumberOfParameters;
            ret |= ((UInt32)Function << 16);
            ret |= ((UInt32)UffSource << 24);
            return ret;
        }
    }

    public class UffAppInfo : UFFBase
    {
        public ApplInfoHeader Header { get; set; }
        public UInt32 DeviceId { get; set; }
        public UInt32 DeviceVer { get; set; }

        public UffAppInfo(ApplType applicationType, UInt32 deviceId, UInt32 deviceVer)
        {
            sectionType = eUFFSectionType.UFFSEC_APPL_INFO;
            Header = new ApplInfoHeader((uint)applicationType);
            DeviceId = deviceId;
            DeviceVer = deviceVer;
        }

        public override void DeSerialize(BinaryReader reader)
        {
            Header = new ApplInfoHeader(reader.ReadUInt32());
            DeviceId = reader.ReadUInt32();
            DeviceVer = reader.ReadUInt32();
            // ClientData is refilled from the values just read before the reader is passed to the
            // base class.
            BuildClientData();
            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            get
            {
                return this.sectionType.ToString();
            }
        }

        public override string NodeInfo
        {
            get
            {
                return "HEADER:" + System.Environment.NewLine
                    + "Application Type: " + Header.ApplicationType + System.Environment.NewLine
                    + "Device Id: " + DeviceId + System.Environment.NewLine
                    + "Device Ver: " + DeviceVer + System.Environment.NewLine;
            }
        }

        /// <summary>
        /// The node is named after the section type and has one child node that carries the
        /// NodeInfo text.
        /// </summary>
        public override UffTreeNode GetNode()
        {
            UffTreeNode treeNode;
            treeNode = new UffTreeNode(this.NodeName, "");
            treeNode.AddChildNode(new UffTreeNode("", this.NodeInfo));
            return treeNode;
        }
        public override void Serialize(BinaryWriter writer)
        {
            // ClientData is rebuilt from the current properties, so any changes made after
            // construction or reading are written out.
            BuildClientData();
            base.Serialize(writer);
        }

        private void BuildClientData()
        {
            // The slot order matches the read order in DeSerialize.
            ClientData = new UInt32[3];
            ClientData[0] = Header.HeaderUInt32;
            ClientData[1] = DeviceId;
            ClientData[2] = DeviceVer;
        }
    }

    public class ApplInfoHeader
    {
        public uint HeaderUInt32 { get; private set; }
        public ApplType ApplicationType
        {
            get
            {
                Byte[] b = BitConverter.GetBytes(headerWords[0]);
                // Only the low 16-bit word is used here; the upper word is kept but ignored.
                return (ApplType)Globals.GetBits(BitConverter.ToInt16(b, 0), 0, 8);
            }
        }

        ushort[] headerWords;

        public ApplInfoHeader(uint header)
        {
            headerWords = new ushort[2];
            headerWords[0] = (ushort)header;
            headerWords[1] = (ushort)(header >> 16);
            HeaderUInt32 = header;
        }
        public ApplInfoHeader(ApplType applicationType)
        {
            headerWords = new ushort[2];
            // The type is cast to a byte, so only its low 8 bits are stored, and headerWords[1]
            // stays zero.
            HeaderUInt32 = headerWords[0] = (byte)applicationType;
        }
    }
}
