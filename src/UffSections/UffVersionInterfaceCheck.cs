/*
 * Reads, writes and displays a binary section that names the program version which produced a file
 * and says how that version should be checked. DeSerialize reads two packed control words and
 * three version numbers, unpacks the control words into the enum and flag properties, and may read
 * extra trailing words. It then rebuilds a readable version string and the ClientData words before
 * calling the base class. Serialize runs the same ComposeData step, which either repacks the
 * properties into bit fields or, when EncryptionOn is set, copies the raw words back unchanged.
 * ParseVersion fills VersionId and the version numbers from text such as "2_5D_1.2.3".
 */
using System;
using System.IO;
using System.Linq;

namespace UffTool.UffSections
{
    #region EnumVersionId
    /// <summary>
    /// uff version id
    /// </summary>
    public enum eVersionId
    {
        /// <summary>
        /// Stored in the upper 16 bits of the first control word, so each value's number is what
        /// goes into the file.
        /// </summary>
        NONE = 0,
        UFF2_5D = 1,
        SW3D = 2,
        QTW66xG_QTW48xS = 3,
        AQ3D = 4,
        QTCD66xS = 5,
        QTTools3D = 6,
        StiCheck = 7,
        Impuls48 = 8
    }
    #endregion EnumVersionId

    #region enumOperationScope
    /// <summary>
    /// Scope of operation for version and hardware check
    /// </summary>
    public enum eOperationScope
    {
        /// <summary>
        /// Packed into two bits (13 and 14) of the first control word, so the three values 0 to 2
        /// fit.
        /// </summary>
        WriteClientRecord = 0,
        ReadClientRecord = 1,
        Both = 2
    }
    #endregion enumOperationScope

    #region enumCheckCommand
    /// <summary>
    /// uff version and hardware check command
    /// </summary>
    public enum eCheckCmd
    {
        /// <summary>
        /// Each command is packed into a 3-bit field, so values above 7 would spill into the
        /// neighbouring field.
        /// </summary>
        None = 0,
        Equal = 1,
        NotEqual = 2,
        Greater = 3,
        Less = 4,
        GreaterOrEqual = 5,
    }
    #endregion enumCheckCommand

    #region enumState
    public enum eState
    {
        /// <summary>
        /// Each flag takes a single bit of the second control word, so only 0 and 1 are usable.
        /// </summary>
        On = 1,
        Off = 0
    }
    #endregion enumState

    #region enumVerCheckMethod
    /// <summary>
    /// uff version check
    /// </summary>
    public enum eVerCheckMethod
    {
        /// <summary>
        /// Packed into the two bits above the six state flags in the second control word.
        /// </summary>
        M1 = 0,
        M2 = 1
    }
    #endregion enumVerCheckMethod
    #region VersionCheck
    /// <summary>
    /// sec 11
    /// </summary>
    public class UffVersionInterfaceCheck : UFFBase
    {
        #region backing fields

        /// <summary>
        /// The two control words exactly as read. The encrypted write path copies them back
        /// verbatim instead of repacking the properties.
        /// </summary>
        private int[] m_rgRawClientData;

        /// <summary>
        /// Three version numbers written after the control words. ParseVersion keeps each one
        /// within 0 to 255.
        /// </summary>
        internal readonly uint[] Data;

        /// <summary>
        /// Length that ComposeData gives ClientData: two control words plus the three Data entries,
        /// raised when extra version words are present.
        /// </summary>
        private int m_iClientDataCount;

        string m_strVersion;

        eCheckCmd m_eCheckCommand1;

        eCheckCmd m_eCheckCommand2;

        eCheckCmd m_eCheckCommand3;

        bool m_bCheckVersionAfterReadingInfoData;

        bool m_bContinueAfterError;

        byte m_ui8DontCompensateTimeOutError;

        eOperationScope m_eScopeCheck;

        eVersionId m_eVersionId;

        eState m_eState1;

        eState m_eState2;

        eState m_eState3;

        eState m_eState4;

        eState m_eState5;

        eState m_eState6;

        //version check method 
        eVerCheckMethod m_eVersionCheckingMethod;

        /// <summary>
        /// Filled only by DeSerialize when EncryptionOn is set. ComposeData appends it after Data
        /// on the encrypted path.
        /// </summary>
        uint[] m_rgExtendedVersion;
        #endregion backing fields

        #region PROPERTIES

        /// <summary>
        /// this is basically a textual representation of the version data in the section,
        /// and its only purpose is to help the user of the converter with understanding what
        /// the data version sec actually says.
        /// </summary>
        public string VersionStr { get { return m_strVersion; } private set { m_strVersion = value; } }

        /// <summary>
        /// first version data check command.
        /// </summary>
        public eCheckCmd VerData1CheckCmd { get { return m_eCheckCommand1; } set { m_eCheckCommand1 = value; } }

        /// <summary>
        /// second version data check command.
        /// </summary>
        public eCheckCmd VerData2CheckCmd { get { return m_eCheckCommand2; } set { m_eCheckCommand2 = value; } }

        /// <summary>
        /// third version data check command.
        /// </summary>
        public eCheckCmd VerData3CheckCmd { get { return m_eCheckCommand3; } set { m_eCheckCommand3 = value; } }

        /// <summary>
        /// if true then version is checked when version section has been read
        /// </summary>
        public bool VersionCheckedWhenDataLoaded { get { return m_bCheckVersionAfterReadingInfoData; } set { m_bCheckVersionAfterReadingInfoData = value; } }

        /// <summary>
        /// if true then the execution of  uff file is continued after any error
        /// </summary>
        public bool ContinueUffExecutionOnError { get { return m_bContinueAfterError; } set { m_bContinueAfterError = value; } }

        /// <summary>
        /// must always be 0. this value is used to 
        /// not make time out error in this or previous versions
        /// </summary>
        public byte DontMakeCompatibilityError { get { return m_ui8DontCompensateTimeOutError; } set { m_ui8DontCompensateTimeOutError = value; } }

        /// <summary>
        /// version check can happen in sense of just writing uff file,
        /// or just reading of it or both.
        /// </summary>
        public eOperationScope CheckOperationScope { get { return m_eScopeCheck; } set { m_eScopeCheck = value; } }

        /// <summary>
        /// version id identifies the name of the program(device) that produced the uff file
        /// </summary>
        public eVersionId VersionId { get { return m_eVersionId; } set { m_eVersionId = value; } }

        /// <summary>
        /// if true then uff execution is aborted after check
        /// </summary>
        public eState VerData1UffParsingCut { get { return m_eState1; } set { m_eState1 = value; } }

        /// <summary>
        /// if true then a warning is created about check
        /// </summary>
        public eState VerData1WarningCreated { get { return m_eState2; } set { m_eState2 = value; } }

        /// <summary>
        /// if true then uff execution is aborted after check
        /// </summary>
        public eState VerData2UffParsingCut { get { return m_eState3; } set { m_eState3 = value; } }

        /// <summary>
        /// if true then a warning is created about check
        /// </summary>
        public eState VerData2WarningCreated { get { return m_eState4; } set { m_eState4 = value; } }

        /// <summary>
        /// if true then uff execution is aborted after check
        /// </summary>
        public eState VerData3UffParsingCut { get { return m_eState5; } set { m_eState5 = value; } }

        /// <summary>
        /// if true then a warning is created about check
        /// </summary>
        public eState VerData3WarningCreated { get { return m_eState6; } set { m_eState6 = value; } }

        /// <summary>
        /// version checking method
        /// </summary>
        public eVerCheckMethod VersionCheckingMethod { get { return m_eVersionCheckingMethod; } set { m_eVersionCheckingMethod = value; } }

        /// <summary>
        /// extended version data that follows the version data in the section.
        /// </summary>
        public uint[] AdditionalVersionInfo { get { return m_rgExtendedVersion; } private set { m_rgExtendedVersion = value; } }

        #endregion PROPERTIES
        #region METHODS

        /// <summary>
        /// Creates an empty version check section
        /// </summary>
        public UffVersionInterfaceCheck()
        {
            sectionType = eUFFSectionType.UFFSEC_VERSION_INTERFACE_CHECK;
            m_rgRawClientData = new int[2];
            Data = new uint[3];
            // Five words, matching two control words plus the three Data entries.
            m_iClientDataCount = 5;
        }

        internal void ParseVersion(string ver)
        {
            try
            {
                // 1. get number of "version is" data
                int nrOfVersData = ver.Where(b => b == '_').Count();
                // Every underscore-separated part except the last names the program, and the last
                // part holds the dotted version. For "2_5D_1.2.3" the two underscores give the
                // parts "2", "5D" and "1.2.3".
                string[] words = ver.Split('_');
                string strUffVersionIdentMember = "UFF";


                bool verfound = false;

                // Rejoins the name parts with underscores behind a "UFF" prefix, so "2" and "5D"
                // become "UFF2_5D".
                for (int i = 0; i < nrOfVersData; i++)
                {
                    strUffVersionIdentMember += words[i];
                    if (i < nrOfVersData - 1)
                        strUffVersionIdentMember += "_";
                }

                String tempStr = strUffVersionIdentMember.ToUpper();

                foreach (var member in Enum.GetValues(typeof(eVersionId)))
                {
                    // check all id-s, get the corresponing version
                    String memberStr = member.ToString().ToUpper();
                    // Accepts the name with or without the prefix, so "UFF2_5D" matches UFF2_5D
                    // and "UFFSW3D" matches SW3D, ignoring case.
                    if (tempStr == memberStr || tempStr == "UFF" + memberStr)
                    {

                        VersionId = ((eVersionId)member);

                        verfound = true;
                        break;
                    }
                }

                if (!verfound)
                    throw new ArgumentException("Invalid id - " + ver);

                // Eleven characters is the length of the largest three-part version,
                // "255.255.255".
                if (words[nrOfVersData].Length <= 11)
                {
                    // Three or more dots means four or more parts, more than the three Data slots
                    // can hold.
                    if (words[nrOfVersData].Where(b => b == '.').Count() >= 3)
                    {
                        throw new ArgumentException("Invalid id - " + ver);
                    }
                    else
                    {
                        uint[] versionelms = new uint[3];
                        // split version id that contains version data separated by dots
                        int i = 0;
                        string[] verelms = words[nrOfVersData].Split('.');

                        foreach (string elm in verelms)
                        {
                            versionelms[i] = Convert.ToUInt32(elm);
                            // Each part must fit in a byte, so "1.256.0" is rejected.
                            if (versionelms[i] > 255)
                                throw new ArgumentException("Invalid id - " + ver);
                            Data[i] = versionelms[i];
                            i++;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure here, including a non-numeric part or a missing version part that
                // makes words[nrOfVersData] throw, is reported as the same ArgumentException
                // carrying the full input text.
                throw new ArgumentException("Invalid id - " + ver);
            }
        }

        public override void Serialize(System.IO.BinaryWriter writer)
        {
            // When extra version words exist, the ClientData length comes from SectionSize minus
            // three rather than staying at its default.
            if (AdditionalVersionInfo != null)
                if (AdditionalVersionInfo.Length > 0)
                    m_iClientDataCount = (int)SectionSize - 3;
            ComposeData();
            base.Serialize(writer);
        }

        private void ComposeData()
        {
            // A new array is created on each call, so ClientData always reflects the current
            // properties or raw words.
            ClientData = new uint[m_iClientDataCount];

            // When encrypted, the control words are not rebuilt from the properties. The raw words
            // read earlier are written back so their bits are kept exactly.
            if (EncryptionOn)
            {
                ClientData[0] = (uint)m_rgRawClientData[0];
                ClientData[1] = (uint)m_rgRawClientData[1];

                int j = 2;
                foreach (uint elem in Data)
                {
                    ClientData[j++] = elem;
                }

                if (AdditionalVersionInfo != null)
                    if (AdditionalVersionInfo.Length > 0)
                    {
                        foreach (uint elem in AdditionalVersionInfo)
                        {
                            ClientData[j++] = elem;
                        }
                    }
            }
            else
            {
                // Bits 0–2, 3–5 and 6–8 hold the three check commands. For example, Equal(1) and
                // Greater(3) give 1 | 3<<3 = 25.
                ClientData[0] = (uint)m_eCheckCommand1;
                ClientData[0] |= (uint)m_eCheckCommand2 << 3;
                ClientData[0] |= (uint)m_eCheckCommand3 << 6;
                ClientData[0] |= (uint)((m_bCheckVersionAfterReadingInfoData ? 1 : 0) << 9);
                ClientData[0] |= (uint)((m_bContinueAfterError ? 1 : 0) << 10);
                // Bits 11–12 hold this value, matching the 2-bit field DecodeClientData reads.
                ClientData[0] |= (uint)(m_ui8DontCompensateTimeOutError << 11);
                ClientData[0] |= (uint)m_eScopeCheck << 13;
                // The version id takes the upper half. SW3D(2) adds 2<<16 = 131072, so with the
                // commands above the word becomes 131097.
                ClientData[0] |= (uint)m_eVersionId << 16;

                // The six state flags fill bits 0–5, one per flag, and the checking method takes
                // bits 6–7.
                ClientData[1] = (uint)m_eState1;
                ClientData[1] |= (uint)m_eState2 << 1;
                ClientData[1] |= (uint)m_eState3 << 2;
                ClientData[1] |= (uint)m_eState4 << 3;
                ClientData[1] |= (uint)m_eState5 << 4;
                ClientData[1] |= (uint)m_eState6 << 5;
                ClientData[1] |= (uint)m_eVersionCheckingMethod << 6;

                // Data always follows the two control words at indexes 2 to 4.
                int i = 2;
                foreach (uint elem in Data)
                {
                    ClientData[i++] = elem;
                }
            }
        }

        public override void DeSerialize(System.IO.BinaryReader reader)
        {
            m_rgRawClientData[0] = reader.ReadInt32();
            m_rgRawClientData[1] = reader.ReadInt32();
            // Decoding runs on both paths, so the properties are readable even when the section is
            // encrypted.
            DecodeClientData();

            Data[0] = reader.ReadUInt32();
            Data[1] = reader.ReadUInt32();
            Data[2] = reader.ReadUInt32();

            if (EncryptionOn)
            {
                // After the five words already read, whatever remains of sectionSize is treated as
                // extra version words. A negative result means the stated size is too small.
                int addDataElements = (int)sectionSize - 8;
                if (addDataElements < 0)
                    throw new InvalidDataException("Invalid section size - " + sectionSize);
                // On a seekable stream, a count larger than the remaining bytes divided by four is
                // refused before any array is allocated.
                if (reader.BaseStream.CanSeek
                    && addDataElements > (reader.BaseStream.Length - reader.BaseStream.Position) / sizeof(uint))
                    throw new InvalidDataException("Invalid section size - " + sectionSize);
                AdditionalVersionInfo = new UInt32[addDataElements];

                for (int i = 0; i < addDataElements; i++)
                {
                    AdditionalVersionInfo[i] = reader.ReadUInt32();
                }
                // Grows the ClientData length so ComposeData has room for the extra words after
                // Data.
                m_iClientDataCount += addDataElements;
            }

            // The version string and ClientData are rebuilt from the values just read before the
            // base class runs.
            BuildVersionString();
            ComposeData();
            // Passing null leaves any further reading to the state this section has prepared.
            base.DeSerialize(null);
        }

        private void BuildVersionString()
        {
            string str = String.Empty;

            int index = 0;

            var values = Enum.GetValues(typeof(eVersionId));

            // Looks up the enum name. If VersionId is not a defined value, str stays empty and
            // only the numbers are appended.
            foreach (eVersionId id in values)
            {
                if (VersionId == id)
                {
                    str = id.ToString();
                    break;
                }

            }
            // Drops everything up to the first underscore. For UFF2_5D this leaves "5D". With no
            // underscore, IndexOf gives -1 and Substring(0) keeps the whole name, so SW3D stays
            // "SW3D".
            index = str.IndexOf('_');

            VersionStr = str.Substring(index + 1);

            // Appends the three numbers, so UFF2_5D with Data 1, 2, 3 gives "5D_1_2_3".
            VersionStr += "_" + Data[0] + "_" + Data[1] + "_" + Data[2];
        }

        private void DecodeClientData()
        {
            // Splits the two raw words into 16-bit halves. The upper half of the second word is
            // not used.
            short crypt_word_0 = (short)m_rgRawClientData[0];
            short crypt_word_1 = (short)(m_rgRawClientData[0] >> 16);
            short crypt_word_2 = (short)m_rgRawClientData[1];

            // The offsets and widths mirror the shifts ComposeData uses, so a decode followed by a
            // non-encrypted compose repacks the same bit positions.
            VersionCheckedWhenDataLoaded = (Globals.GetBits(crypt_word_0, 9, 1) == 1);
            VerData1CheckCmd = (eCheckCmd)Globals.GetBits(crypt_word_0, 0, 3);
            VerData2CheckCmd = (eCheckCmd)Globals.GetBits(crypt_word_0, 3, 3);
            VerData3CheckCmd = (eCheckCmd)Globals.GetBits(crypt_word_0, 6, 3);
            ContinueUffExecutionOnError = (Globals.GetBits(crypt_word_0, 10, 1) == 1);
            DontMakeCompatibilityError = (byte)Globals.GetBits(crypt_word_0, 11, 2);
            CheckOperationScope = (eOperationScope)Globals.GetBits(crypt_word_0, 13, 2);

            // The whole upper half of the first word is the version id, matching the shift by 16
            // in ComposeData.
            VersionId = (eVersionId)crypt_word_1;

            VerData1UffParsingCut = (eState)Globals.GetBits(crypt_word_2, 0, 1);
            VerData1WarningCreated = (eState)Globals.GetBits(crypt_word_2, 1, 1);
            VerData2UffParsingCut = (eState)Globals.GetBits(crypt_word_2, 2, 1);
            VerData2WarningCreated = (eState)Globals.GetBits(crypt_word_2, 3, 1);
            VerData3UffParsingCut = (eState)Globals.GetBits(crypt_word_2, 4, 1);
            VerData3WarningCreated = (eState)Globals.GetBits(crypt_word_2, 5, 1);
            VersionCheckingMethod = (eVerCheckMethod)Globals.GetBits(crypt_word_2, 6, 2);
        }

        public override string NodeName
        {
            get { return this.sectionType.ToString(); }
        }

        public override string NodeInfo
        {
            get
            {
                // One line per decoded property, in the order they are packed, ending with the
                // built version string.
                String info =
                      "VerData1CheckCmd: " + VerData1CheckCmd + Environment.NewLine
                    + "VerData2CheckCmd: " + VerData2CheckCmd + Environment.NewLine
                    + "VerData3CheckCmd: " + VerData3CheckCmd + Environment.NewLine
                    + "VersionCheckedWhenDataLoaded: " + VersionCheckedWhenDataLoaded + Environment.NewLine
                    + "ContinueUffExecutionOnError: " + ContinueUffExecutionOnError + Environment.NewLine
                    + "DontMakeCompatibilityError: " + DontMakeCompatibilityError + Environment.NewLine
                    + "CheckOperationScope: " + CheckOperationScope + Environment.NewLine
                    + "UffId: " + VersionId + Environment.NewLine
                    + "VerData1UffParsingCut: " + VerData1UffParsingCut + Environment.NewLine
                    + "VerData1WarningCreated: " + VerData1WarningCreated + Environment.NewLine
                    + "VerData2UffParsingCut: " + VerData2UffParsingCut + Environment.NewLine
                    + "VerData2WarningCreated: " + VerData2WarningCreated + Environment.NewLine
                    + "VerData3UffParsingCut: " + VerData3UffParsingCut + Environment.NewLine
                    + "VerData3WarningCreated: " + VerData3WarningCreated + Environment.NewLine
                    + "VersionCheckingMethod: " + VersionCheckingMethod + Environment.NewLine
                    + "VersionStr: " + VersionStr
                    ;

                return info;
            }
        }

        public override UffTreeNode GetNode()
        {
            UffTreeNode chNode;
            UffTreeNode node;

            // The parent node carries the section type name, and its single child carries the
            // multi-line property text.
            node = new UffTreeNode(this.NodeName, "");
            chNode = new UffTreeNode("", this.NodeInfo);

            node.AddChildNode(chNode);

            return node;
        }
        #endregion METHODS
    }
    #endregion VersionCheck
}
