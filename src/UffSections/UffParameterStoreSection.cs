using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UffTool.UffSections
{
    /// <summary>
    ///  Class for the UFF parameter store section.
    ///  This class is used to read and write parameter store section information.
    ///  It is derived from UFFBase.
    /// </summary>
    public class UffParameterStoreSection : UFFBase
    {
        // --- Constants ---
        /// <summary>
        /// Parameter not stored in flash
        /// </summary>
        public const byte FUNC_NOFLASH = 1;
        /// <summary>
        /// Set parameter to internal value
        /// </summary>
        public const byte FUNC_INTERNAL_VALUE = 2;
        /// <summary>
        /// Ignore protected parameter
        /// </summary>
        public const byte FUNC_SKIP_PROTECTS = 4;
        /// <summary>
        /// set parameter to default value
        /// </summary>
        public const byte FUNC_DEFAULT_VALUE = 8;
        /// <summary>
        /// set parameter to default value and don't store in flash
        /// </summary>
        public const byte FUNC_DEFVAL_NOFLASH = (FUNC_DEFAULT_VALUE | FUNC_SKIP_PROTECTS | FUNC_NOFLASH);
        /// <summary>
        /// set parameter to internal value and don't store in flash
        /// </summary>
        public const byte FUNC_INTVAL_NOFLASH = (FUNC_INTERNAL_VALUE | FUNC_SKIP_PROTECTS | FUNC_NOFLASH);
        /// <summary>
        /// continues even if error occured
        /// </summary>
        public const byte FUNC_NO_STOP_IF_ERROR = 0x10;
        /// <summary>
        /// set parameter to internal value and store in flash
        /// </summary>
        public const byte FUNC_INTVAL_FLASH = (FUNC_INTERNAL_VALUE | FUNC_SKIP_PROTECTS);

        // --- Private Vars ---
        private ParameterStoreHeader ParameterHeader;
        /// <summary>
        /// Holds only the most recently created entry. The list owns all entries.
        /// </summary>
        private ParameterStoreData ParameterTmp;
        private List<ParameterStoreData> ParameterList; 
        private uint LastActiveContainer;
        private uint FreeSpaceInContainer;
        /// <summary>
        /// Size of ClientData in words: 1 header word plus each entry's words. The Add methods keep
        /// it at 497 or below. For example, the header, two VT_UCHAR entries and one other entry
        /// give 1 + 2 + 2 + 3 = 8.
        /// </summary>
        private Int32 SectionLength;

        // --- Public methods ---

        /// <summary>
        /// Creates an empty parameter store section
        /// </summary>
        /// <param name="function">function field (FUNC_...)</param>
        /// <param name="uffSource">source field</param>
        public UffParameterStoreSection(byte function, byte uffSource)
        {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_STORE;
            ParameterHeader = new ParameterStoreHeader(function, uffSource);
            ParameterList = new List<ParameterStoreData>();
            // Starts at 1 to count the header word written by SetBaseData.
            SectionLength = 1;
        }

        /// <summary>
        /// Returns the source field of the section
        /// </summary>
        public byte UffSource
        {
            get { return ParameterHeader.UffSource; }

            set { ParameterHeader.UffSource = value; }
        }

        /// <summary>
        /// Returns the function field of the section
        /// </summary>
        public byte Function
        {
            get { return ParameterHeader.Function; }

            set { ParameterHeader.Function = value; }
        }

        /// <summary>
        /// Returns the list with all parameter data
        /// </summary>
        public List<ParameterStoreData> ParameterData
        {
            get { return ParameterList; }
        }

        /// <summary>
        /// Cange section type (is necessary by restore)
        /// </summary>
        /// <param name="type">section type</param>
        public void ChangeSectionType(eUFFSectionType type)
        {
            sectionType = type;
        }

        /// <summary>
        /// Remove parameter from list
        /// </summary>
        /// <param name="group">group number</param>
        /// <param name="index">index number</param>
        /// <returns>true if parameter found and removed</returns>
        public bool RemoveParameterFromBackup(Byte group, byte index)
        {
            // Returning right after Remove keeps the foreach valid, because a List modified during
            // enumeration throws on the next step. Only the first matching entry is removed.
            foreach (ParameterStoreData obj in ParameterData)
            {
                if ((group == obj.DataHeader.ParameterGroup) && (index == obj.DataHeader.ParameterIndex))
                {
                    ParameterData.Remove(obj);
                    // The header count and SectionLength are adjusted with the list, so later adds
                    // and NodeName see the new size.
                    ParameterHeader.NumberOfParameters--;
                    SectionLength = GetClientDataLen() + 1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Add a value data.
        /// </summary>
        /// <param name="index">index number intern</param>
        /// <param name="group">group number intern</param>
        /// <param name="dataType">viariable type</param>
        /// <param name="paramSrc">loop flag mask</param>
        /// <param name="data">value data</param>
        /// <param name="unit">unit of value data</param>
        /// <param name="displayForm">display format of value data</param>
        /// <returns>return code of execution</returns>
        public eUffSecRetVal AddData(byte index, byte group, ValueDataType dataType, byte paramSrc, uint data, byte unit, byte displayForm)
        {
            // A VT_UCHAR entry needs 2 words (header and data); any other type needs 3 (header,
            // format and data). The space is checked before anything changes, so SectionFull
            // leaves the section untouched. For example, with SectionLength 495 only a VT_UCHAR
            // entry still fits.
            int ItemLength;
            Int32 FreeLength;

            switch (dataType)
            {
                case ValueDataType.VT_UCHAR:
                    ItemLength = 2;
                    break;
                default:
                    ItemLength = 3;
                    break;
            }

            FreeLength = 497 - SectionLength;
            if (FreeLength < ItemLength)
                return eUffSecRetVal.SectionFull;

            ParameterTmp = new ParameterStoreData(index, group, dataType, paramSrc, data, unit, displayForm);
            // The header count and the list grow together, so NumberOfParameters matches
            // ParameterList.Count.
            ParameterHeader.NumberOfParameters++;
            ParameterList.Add(ParameterTmp);
            SectionLength += ItemLength;
            return eUffSecRetVal.Ok;
        }

        /// <summary>
        /// Add a value data.
        /// </summary>
        /// <param name="index">index number intern</param>
        /// <param name="group">group number intern</param>
        /// <param name="dataType">viariable type</param>
        /// <param name="paramSrc">loop flag mask</param>
        /// <param name="data">value data</param>
        /// <param name="unit">unit of value data</param>
        /// <param name="displayForm">display format of value data</param>
        /// <returns>return code of execution</returns>
        public eUffSecRetVal AddData(byte index, byte group, ValueDataType dataType, byte paramSrc, int data, byte unit, byte displayForm)
        {
            // Same size rule and checks as the uint overload; only the value type passed on
            // differs.
            int ItemLength;
            Int32 FreeLength;

            switch (dataType)
            {
                case ValueDataType.VT_UCHAR:
                    ItemLength = 2;
                    break;
                default:
                    ItemLength = 3;
                    break;
            }
            
            FreeLength = 497 - SectionLength;
            if (FreeLength < ItemLength)
                return eUffSecRetVal.SectionFull;

            ParameterTmp = new ParameterStoreData(index, group, dataType, paramSrc, data, unit, displayForm);
            ParameterHeader.NumberOfParameters++;
            ParameterList.Add(ParameterTmp);
            SectionLength += ItemLength;

            return eUffSecRetVal.Ok;

        }

        /// <summary>
        /// Add a value data.
        /// </summary>
        /// <param name="index">index number intern</param>
        /// <param name="group">group number intern</param>
        /// <param name="dataType">viariable type</param>
        /// <param name="paramSrc">loop flag mask</param>
        /// <param name="data">value data</param>
        /// <param name="unit">unit of value data</param>
        /// <param name="displayForm">display format of value data</param>
        /// <returns>return code of execution</returns>
        public eUffSecRetVal AddData(byte index, byte group, ValueDataType dataType, byte paramSrc, float data, byte unit, byte displayForm)
        {
            // Same size rule and checks as the uint overload; only the value type passed on
            // differs.
            int ItemLength;
            Int32 FreeLength;

            switch (dataType)
            {
                case ValueDataType.VT_UCHAR:
                    ItemLength = 2;
                    break;
                default:
                    ItemLength = 3;
                    break;
            }

            FreeLength = 497 - SectionLength;
            if (FreeLength < ItemLength)
                return eUffSecRetVal.SectionFull;

            ParameterTmp = new ParameterStoreData(index, group, dataType, paramSrc, data, unit, displayForm);

            ParameterHeader.NumberOfParameters++;
            ParameterList.Add(ParameterTmp);
            SectionLength += ItemLength;

            return eUffSecRetVal.Ok;
        }

        /// <summary>
        /// Word count without the header word. Types ordered at or below VT_UCHAR in the enum count
        /// 2 words, and all others count 3, so this depends on the enum's numeric order.
        /// </summary>
        private int GetClientDataLen()
        {
            int length = 0;

            foreach (ParameterStoreData obj in ParameterData)
            {
                if (obj.DataHeader.DataType > ValueDataType.VT_UCHAR)
                {
                    length += 3;
                }
                else
                {
                    length += 2;
                }
            }
            return length;
        }
        
        /// <summary>
        /// Word 0 is the section header. Each entry then writes its header word and, for the char
        /// types, one data word; other types write a format word followed by the data word.
        /// </summary>
        public void SetBaseData()
        {
            int index = 0;

            ClientData = new UInt32[GetClientDataLen() + 1];

            ClientData[index++] = ParameterHeader.ToUInt32();

            foreach (ParameterStoreData obj in ParameterData)
            {
                ClientData[index++] = obj.Header;
                switch (obj.DataHeader.DataType)
                {
                    case ValueDataType.VT_CHAR:
                    case ValueDataType.VT_UCHAR:
                    case ValueDataType.VT_ACTIVE_CHAR:
                        // one value
                        ClientData[index++] = obj.Data;
                        break;

                    default:
                        // two values
                        ClientData[index++] = obj.ValueFormatInfo;
                        ClientData[index++] = obj.Data;
                        break;
                }
            }
        }

        /// <summary>
        /// Deserializes the given Stream (called by ui parser)
        /// </summary>
        /// <param name="reader">Stream with incoming serialized data</param>
        public override void DeSerialize(System.IO.BinaryReader reader)
        {
            // Each entry is 4 bytes: index, group, paramSrc and dataType. Types other than the
            // three char types then carry unit, displayForm and 2 unused bytes. A 4-byte value
            // always ends the entry, so char entries take 8 bytes and others 12.
            int i;
            byte index = 0;
            byte group = 0;
            byte unit = 0;
            byte displayForm = 0;
            ValueDataType dataType = 0;
            byte paramSrc = 0;
            uint data = 0;

            // Read the number of parameters, the function and the source
            ParameterHeader.NumberOfParameters = reader.ReadUInt16();
            ParameterHeader.Function = reader.ReadByte();
            ParameterHeader.UffSource = reader.ReadByte();

            // Entries are appended to ParameterList without clearing it first.
            for (i = 0; i < ParameterHeader.NumberOfParameters; i++)
            {
                // Read values
                index = reader.ReadByte();
                group = reader.ReadByte();
                paramSrc = reader.ReadByte();
                dataType = (ValueDataType)reader.ReadByte();
                // Reset for each entry so char entries never inherit the unit or format of the
                // previous entry.
                unit = 0;
                displayForm = 0;

                switch (dataType)
                {
                    case ValueDataType.VT_CHAR:
                    case ValueDataType.VT_UCHAR:
                    case ValueDataType.VT_ACTIVE_CHAR:
                        break;
                    default:
                        unit = reader.ReadByte();
                        displayForm = reader.ReadByte();
                        // The two bytes are skipped to stay aligned with the value that follows.
                        reader.ReadInt16();
                        break;
                }
                data = reader.ReadUInt32();

                ParameterTmp = new ParameterStoreData(index, group, dataType, paramSrc, data, unit, displayForm);
                ParameterList.Add(ParameterTmp);
            }
            // Recomputed so that later Add calls count the loaded entries against the 497 limit.
            SectionLength = GetClientDataLen() + 1;

            // Set the client data
            SetBaseData();

            // ClientData is built from the parsed entries before the base class gets the reader.
            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            get
            {
                return sectionType + "(" + ParameterHeader.NumberOfParameters + " parameters)";
            }
        }

        public override string NodeInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                ParameterList.ForEach((d) =>
                {
                    sb.AppendLine("Parameter Group " + d.DataHeader.ParameterGroup + ", Index " + d.DataHeader.ParameterIndex + ":");
                    sb.AppendLine("  Parameter Source  : " + d.DataHeader.ParameterSource);
                    sb.AppendLine("  Parameter Type    : " + d.DataHeader.DataType);
                    switch (d.DataHeader.DataType)
                    {
                        case ValueDataType.VT_CHAR:
                        case ValueDataType.VT_UCHAR:
                        case ValueDataType.VT_ACTIVE_CHAR:
                            break;
                        default:
                            sb.AppendLine("  Parameter Unit    : " + d.Unit);
                            sb.AppendLine("  Parameter Format  : " + d.DisplayFormat);
                            break;
                    }
                    // Function belongs to the whole section and is repeated for every parameter.
                    // Each flag bit is listed on its own line, so a combined value such as 13 (8 |
                    // 4 | 1) prints $D and then lines for $1, $4 and $8.
                    sb.AppendLine("  Function          : $" + Function.ToString("X"));
                    if ((Function & FUNC_NOFLASH) != 0)
                        sb.AppendLine("  $" + FUNC_NOFLASH.ToString("X") + " : No flash available");
                    if ((Function & FUNC_INTERNAL_VALUE) != 0)
                        sb.AppendLine("  $" + FUNC_INTERNAL_VALUE.ToString("X") + " : Internal value");
                    if ((Function & FUNC_SKIP_PROTECTS) != 0)
                        sb.AppendLine("  $" + FUNC_SKIP_PROTECTS.ToString("X") + " : Skip protected");
                    if ((Function & FUNC_DEFAULT_VALUE) != 0)
                        sb.AppendLine("  $" + FUNC_DEFAULT_VALUE.ToString("X") + " : Default value");
                    if ((Function & FUNC_NO_STOP_IF_ERROR) != 0)
                        sb.AppendLine("  $" + FUNC_NO_STOP_IF_ERROR.ToString("X") + " : No stop if error is set");
                    sb.AppendLine("  Parameter Value   : " + d.Data);
                });
                return sb.ToString();
            }
        }		

        public override UffTreeNode GetNode()
        {
            UffTreeNode parent;
            UffTreeNode child;

            parent = new UffTreeNode(this.NodeName, "");
            child = new UffTreeNode(this.NodeInfo, "");
            parent.AddChildNode(child);
            return parent;
        }

        /// <summary>
        /// ClientData is rebuilt first so the base class writes the current list.
        /// </summary>
        public override void Serialize(System.IO.BinaryWriter writer)
        {
            // Set the client data
            SetBaseData();

            base.Serialize(writer);
        }

    }
}
