using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UffTool.UffSections
{
    /// <summary>
    /// Versionsschnittstellendatensatz (2412)
    /// </summary>
    public class UffVersionInterfaceData : UFFBase
    {
        #region Private data members

        /// <summary>
        /// The two words read first. Word 0 holds the packed status, flag and version id fields;
        /// word 1 is read and written back unchanged and is never decoded.
        /// </summary>
        private UInt32[] m_VersionFlags = null;

        private UInt32[] m_VersionData = null;

        private UInt32[] m_AddVersionInfo = null;

        /// <summary>
        /// Status of the version data 1
        /// 0    No error or error ignored
        /// 1    Error
        /// 2    No file interface kernel
        /// 3    File interface kernel version unknown
        /// 4    Older file interface kernel
        /// 5 - 7    not used
        /// </summary>
        private eVersionDataStatus m_VerData1Status;

        /// <summary>
        /// Status of the version data 2
        /// 0    No error or error ignored
        /// 1    Error
        /// 2    No programming system
        /// 3    Programming System version unknown
        /// 4    Older programming system
        /// 5 - 7    not used
        /// </summary>
        private eVersionDataStatus m_VerData2Status;

        /// <summary>
        /// Status of the version data 3
        /// 0    No error or error ignored
        /// 1    Error
        /// 2    No programming system
        /// 3    Programming System version unknown
        /// 4    Older programming system
        /// 5 - 7    not used
        /// </summary>
        private eVersionDataStatus m_VerData3Status;

        /// <summary>
        /// 0 Error, Errorical ignored
        /// 1 A mistake occurred
        /// </summary>
        private bool m_NoError;


        /// <summary>
        /// 0 Visible –
        /// 1 Shade Invisible - recommended! -
        /// </summary>
        private bool m_Data1Invisible;

        /// <summary>
        /// 0 Visible –
        /// 1 Shade Invisible - recommended! -
        /// </summary>
        private bool m_Data2Invisible;

        /// <summary>
        /// 0 Visible –
        /// 1 Shade Invisible - recommended! -
        /// </summary>
        private bool m_Data3Invisible;

        /// <summary>
        /// 0 Visible –
        /// 1 Shade Invisible - recommended! -
        /// </summary>
        private bool m_WholeDataInvisible;

        /// <summary>
        /// 0 Visible –
        /// 1 Shade Invisible - recommended! -
        /// </summary>
        private bool m_AdditionalVerInfoInvisible;

        private bool m_WriteSoftwareFingerPrint;

        /// <summary>
        /// A number to identify the program the data set originates from. This number must be assigned to every program generating UFF nuggets. The number 00001 will be used for the Format 58 USID format.
        /// </summary>
        private eVersionId m_VersionId;




        #endregion

        /// <summary>
        /// Creates an empty version interface data section
        /// </summary>
        /// <param name="sectionSize">Size of the section read, not needed to create it</param>
        public UffVersionInterfaceData(uint sectionSize)
        {
            // The constructor allocates the two flag words and the three version data words that
            // DeSerialize writes into. AddVersionInfo stays null until a section is read.
            InitializeDerivedUFFInfo();
        }

        #region public data memebers
        /// <summary>
        /// 3 UINT –
        /// </summary>
        public UInt32[] VersionData
        {
            get { return m_VersionData; }
            set { m_VersionData = value; }
        }

        /// <summary>
        /// The number of unsigned 32 bit data values defined in this record may vary. [0 or more] 1 or more UINT with any meaning
        /// </summary>
        public UInt32[] AddVersionInfo
        {
            get { return m_AddVersionInfo; }
            private set { m_AddVersionInfo = value; }
        }

        /// <summary>
        /// Status of the version data 1
        /// 0    No error or error ignored
        /// 1    Error
        /// 2    No file interface kernel
        /// 3    File interface kernel version unknown
        /// 4    Older file interface kernel
        /// 5 - 7    not used
        /// </summary>
        public eVersionDataStatus VerData1Status
        {
            get { return m_VerData1Status; }
            set { m_VerData1Status = value; }
        }

        /// <summary>
        /// Status of the version data 2
        /// 0    No error or error ignored
        /// 1    Error
        /// 2    No programming system
        /// 3    Programming System version unknown
        /// 4    Older programming system
        /// 5 - 7    not used
        /// </summary>
        public eVersionDataStatus VerData2Status
        {
            get { return m_VerData2Status; }
            set { m_VerData2Status = value; }
        }

        /// <summary>
        /// Status of the version data 3
        /// 0    No error or error ignored
        /// 1    Error
        /// 2    No programming system
        /// 3    Programming System version unknown
        /// 4    Older programming system
        /// 5 - 7    not used
        /// </summary>
        public eVersionDataStatus VerData3Status
        {
            get { return m_VerData3Status; }
            set { m_VerData3Status = value; }
        }

        /// <summary>
        /// 0 Error, Errorical ignored
        /// 1 A mistake occurred
        /// </summary>
        public bool NoError
        {
            get { return m_NoError; }
            set { m_NoError = value; }
        }

        /// <summary>
        /// 0 Visible –
        /// 1 Shade Invisible - recommended! -
        /// </summary>
        public bool Data1Invisible
        {
            get { return m_Data1Invisible; }
            set { m_Data1Invisible = value; }
        }

        /// <summary>
        /// 0 Visible –
        /// 1 Shade Invisible - recommended! -
        /// </summary>
        public bool Data2Invisible
        {
            get { return m_Data2Invisible; }
            set { m_Data2Invisible = value; }
        }

        /// <summary>
        /// 0 Visible –
        /// 1 Shade Invisible - recommended! -
        /// </summary>
        public bool Data3Invisible
        {
            get { return m_Data3Invisible; }
            set { m_Data3Invisible = value; }
        }

        /// <summary>
        /// 0 Visible –
        /// 1 Shade Invisible - recommended! -
        /// </summary>
        public bool WholeDataInvisible
        {
            get { return m_WholeDataInvisible; }
            set { m_WholeDataInvisible = value; }
        }

        /// <summary>
        /// 0 Visible –
        /// 1 Shade Invisible - recommended! -
        /// </summary>
        public bool AdditionalVerInfoInvisible
        {
            get { return m_AdditionalVerInfoInvisible; }
            set { m_AdditionalVerInfoInvisible = value; }
        }

        private bool WriteSoftwareFingerPrint
        {
            get => m_WriteSoftwareFingerPrint;
            set => m_WriteSoftwareFingerPrint = value;
        }

        /// <summary>
        /// A number to identify the program the data set originates from. This number must be assigned to every program generating UFF nuggets. The number 00001 will be used for the Format 58 USID format.
        /// </summary>
        public eVersionId VersionId
        {
            get { return m_VersionId; }
            private set { m_VersionId = value; }
        }

        #endregion

        #region public static methods

        /// <summary>
        /// Converts an 5 character long ASCII uint.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static uint GetAsASCII5(string str)
        {
            // Input longer than 5 characters is cut to 5; shorter input, including an empty
            // string, is padded with '0'. A null string throws.
            String tmp = null;
            uint uiRet = 0;


            if (str.Length > 5)
            {
                tmp = str.Substring(0, 5);
            }
            else
            {

                tmp = str.PadRight(5, '0');
            }


            for (int i = 0; i < 5; i++)
            {
                // Each character is stored as its offset from '/', kept to 6 bits. The first
                // character goes to bits 24-29 and the fifth to bits 0-5. Example "A" becomes
                // "A0000": 'A' gives 18 and each '0' gives 1, so the packed value is 0x12041041.
                uiRet |= (uint)((tmp.ElementAt(i) - (byte)'/') & 0x3F) << ((5 - (i + 1)) * 6);

            }

            // The 30 character bits move to bits 1-30, bit 0 is left clear and bit 31 is set. The
            // "A" example becomes 0x24082082 and then 0xA4082082.
            uiRet = uiRet << 1;
            uiRet |= 0x80000000;
            return uiRet;

        }

        /// <summary>
        /// Converts an 5 character long ASCII uint.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int nGetAsASCII5(string str)
        {
            UInt32 u32 = GetAsASCII5(str);
            // The bits are reinterpreted, not converted. Bit 31 is always set, so the result is
            // always negative.
            return BitConverter.ToInt32(BitConverter.GetBytes(u32), 0);
        }
        /// <summary>
        /// Initializes the specific features of this data set
        /// </summary>
        private void InitializeDerivedUFFInfo()
        {
            sectionType = eUFFSectionType.UFFSEC_VERSION_INTERFACE_DATA;
            m_VersionFlags = new UInt32[2];
            this.WholeDataInvisible = false; this.Data1Invisible = false; this.AdditionalVerInfoInvisible = false;

            this.m_NoError = false;
            m_VersionData = new UInt32[3];
            this.Data2Invisible = false;

            this.Data3Invisible = false;
            this.WriteSoftwareFingerPrint = false;
        }



        /// <summary>
        /// ClientData is rebuilt first so that property changes made since reading are what the
        /// base class writes.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            CompileDataSectionField();
            base.Serialize(writer);
        }

        /// <summary>
        /// Reads the data set from the reader
        /// </summary>
        /// <param name="reader"></param>
        public override void DeSerialize(BinaryReader reader)
        {
            int versionDataSize = 0;

            #region Data 1

            m_VersionFlags[0] = reader.ReadUInt32();
            m_VersionFlags[1] = reader.ReadUInt32();

            #endregion

            // Only flag word 0 is decoded here, so this can run before the version data words are
            // read.
            CompileRecordedData();

            #region Data 2

            this.VersionData[0] = reader.ReadUInt32();
            this.VersionData[1] = reader.ReadUInt32();
            m_VersionData[2] = reader.ReadUInt32();

            #endregion

            // The remaining words are taken as additional version info, and their count comes from
            // the shared UFFBase.sectionSize.
            versionDataSize = (int)UFFBase.sectionSize - 8;

            // A negative count, or one larger than the number of whole words left in a seekable
            // stream, is rejected before allocating. A stream that cannot seek is not checked, so
            // short data fails inside ReadUInt32.
            if (versionDataSize < 0 ||
                (reader.BaseStream.CanSeek && versionDataSize > (reader.BaseStream.Length - reader.BaseStream.Position) / sizeof(UInt32)))
            {
                throw new InvalidDataException("Invalid section size: " + UFFBase.sectionSize);
            }

            AddVersionInfo = new uint[versionDataSize];

            for (int i = 0; i < versionDataSize; i++)
            {
                AddVersionInfo[i] = reader.ReadUInt32();
            }

            // ClientData is repacked from the decoded fields before the base class runs. Every bit
            // of word 0 is decoded, so repacking returns the same word.
            CompileDataSectionField();
            base.DeSerialize(reader);

        }

        /// <summary>
        /// Decodes the status values, flags and version id from the first version word
        /// </summary>

        private void CompileRecordedData()
        {
            // Layout of word 0: bits 0-2, 3-5 and 6-8 hold status 1, 2 and 3. Bit 9 is NoError,
            // bits 10-14 are the invisible flags in the order data 1, 2, 3, whole and additional,
            // and bit 15 is the fingerprint flag. The high 16 bits hold the version id.
            UInt16 u16Version = (UInt16)(m_VersionFlags[0] >> 16);
            UInt16 u16VersionData = (UInt16)(m_VersionFlags[0]);


            Data2Invisible = Globals.GetBits(u16VersionData, 11, 1) == 1;
            Data1Invisible = Globals.GetBits(u16VersionData, 10, 1) == 1;

            VersionId = (eVersionId)(u16Version);

            Data3Invisible = Globals.GetBits(u16VersionData, 12, 1) == 1;

            WholeDataInvisible = Globals.GetBits(u16VersionData, 13, 1) == 1;


            // Three-bit statuses are cast without a range check, so values 5-7 keep their number
            // even though the enum has no name for them.
            VerData3Status = (eVersionDataStatus)Globals.GetBits(u16VersionData, 6, 3);



            VerData1Status = (eVersionDataStatus)Globals.GetBits(u16VersionData, 0, 3);



            AdditionalVerInfoInvisible = Globals.GetBits(u16VersionData, 14, 1) == 1;


            NoError = Globals.GetBits(u16VersionData, 9, 1) == 1;


            WriteSoftwareFingerPrint = (Globals.GetBits(u16VersionData, 15, 1) == 1);



            VerData2Status = (eVersionDataStatus)Globals.GetBits(u16VersionData, 3, 3);

        }

        /// <summary>
        /// Inherited from UFFBase: Write the NodeName
        /// </summary>
        public override string NodeName
        {
            get { return (sectionType.ToString()); }
        }

        ///<summary>
        /// Inherited from UFFBase: Writes a description of this node in the TreeView part of the MainForm.
        /// This string is, for example, shown whenever a node is clicked.
        /// </summary>

        public override string NodeInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("VerData1Status: " + VerData1Status);
                sb.AppendLine("VerData2Status: " + VerData2Status);
                sb.AppendLine("VerData3Status: " + VerData3Status);
                sb.AppendLine("NoError: " + NoError);
                sb.AppendLine("Data1 invisible: " + Data1Invisible);
                sb.AppendLine("Data2 invisible: " + Data2Invisible);
                sb.AppendLine("Data3 invisible: " + Data3Invisible);
                sb.AppendLine("WholeDataInvisible: " + WholeDataInvisible);
                sb.AppendLine("AdditionalVerInfoInvisible: " + AdditionalVerInfoInvisible);
                sb.AppendLine("VersionId: " + VersionId);
                // Assumes VersionData still holds at least three words, because its setter accepts
                // any array.
                sb.AppendLine("VersionData1: " + VersionData[0].ToString("X8"));
                sb.AppendLine("VersionData2: " + VersionData[1].ToString("X8"));
                sb.AppendLine("Data3 bits: " + VersionData[2].ToString("X8"));

                if (AddVersionInfo != null && AddVersionInfo.Length > 0)
                {
                    List<Byte> list = new List<byte>();

                    foreach (UInt32 data in AddVersionInfo)
                    {
                        // The words are split into bytes in the platform's byte order, read as
                        // ASCII text, and trailing NULs are dropped.
                        list.AddRange(BitConverter.GetBytes(data));
                    }

                    sb.AppendLine("Additional version info");
                    sb.AppendLine("AddVersionInfo: " + Encoding.ASCII.GetString(list.ToArray()).TrimEnd(new char[] { '\0' }));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Lists the additional version info as hexadecimal values, one per line
        /// </summary>
        private string AddVersionInfoToString
        {
            get
            {
                String tmp = "";

                if (AddVersionInfo != null)
                {
                    // Each word becomes one "0x" line with 8 hex digits. An empty array gives an
                    // empty string.
                    tmp = AddVersionInfo.Aggregate(tmp, (b, u) => b + "0x" + u.ToString("X8") + Environment.NewLine);
                }
                else
                {

                    tmp = "AddVersionInfo == null";
                }

                return tmp;
            }
        }

        /// <summary>
        /// Creates a UffTreenode containing all information in the UffTree node. Will be used in the detail view of an UffTreeNode.
        /// </summary>
        /// <returns></returns>
        public override UffTreeNode GetNode()
        {
            UffTreeNode node = new UffTreeNode(this.NodeName, "");
            node.AddChildNode(new UffTreeNode("", this.NodeInfo));


            node.AddChildNode(new UffTreeNode(("VersionData: "), AddVersionInfoToString));

            return node;
        }

        /// <summary>
        /// Packs the status values, flags and version id into the first version word and copies all data into the client data
        /// </summary>
        private void CompileDataSectionField()
        {
            int dataSize = 0;
            int index = 0;

            // ClientData holds exactly the two flag words, the version data and any additional
            // words in that order. A null AddVersionInfo adds nothing.
            if (AddVersionInfo != null)
            {
                dataSize = m_VersionFlags.Length + VersionData.Length + AddVersionInfo.Length;
            }
            else
            {
                dataSize = m_VersionFlags.Length + VersionData.Length;
            }

            ClientData = new uint[dataSize];

            // This assignment replaces word 0 entirely, so no stale bits remain from an earlier
            // read. The flag bits therefore have to be ORed in afterwards.
            m_VersionFlags[0] = (UInt32)VerData1Status;
            // Status values are shifted but not masked, so each one must stay within 0-7 or it
            // spills into the next field.
            m_VersionFlags[0] |= (UInt32)VerData2Status << 3;
            m_VersionFlags[0] |= (UInt32)VerData3Status << 6;
            // Only the low 16 bits of the version id are kept.
            m_VersionFlags[0] |= (UInt32)(UInt16)VersionId << 16;

            CompileFlagBits();

            try
            {
                foreach (UInt32 data in m_VersionFlags)
                {
                    ClientData[index++] = data;
                }

                foreach (UInt32 data in VersionData)
                {
                    ClientData[index++] = data;
                }

                if (AddVersionInfo != null)
                {
                    foreach (UInt32 data in AddVersionInfo)
                    {
                        ClientData[index++] = data;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new OverflowException(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// The masks match the bit positions that CompileRecordedData reads. For example, 0x400 is
        /// bit 10 (Data1Invisible) and 0x8000 is bit 15 (fingerprint).
        /// </summary>
        private void CompileFlagBits()
        {


            if (Data1Invisible)
            {
                m_VersionFlags[0] |= 0x400;
            }

            if (Data2Invisible)
            {
                m_VersionFlags[0] |= 0x800;
            }
            if (Data3Invisible)
            {
                m_VersionFlags[0] |= 0x1000;
            }
            if (WholeDataInvisible)
            {
                m_VersionFlags[0] |= 0x2000;
            }

            if (AdditionalVerInfoInvisible)
            {
                m_VersionFlags[0] |= 0x4000;
            }

            if (NoError)
            {
                m_VersionFlags[0] |= 0x200;
            }

            if (WriteSoftwareFingerPrint)
            {
                m_VersionFlags[0] |= 0x8000;
            }
        }

        #endregion
    }
}
