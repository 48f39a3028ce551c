using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UffTool.UffSections
{
    /// <summary>
    /// Stores user Macro definition informations.
    /// <para>Macro are described in the OEM app documentation.</para>
    /// </summary>
    public class UffParVisibilitySet : UFFBase
    {
        /// <summary>
        /// Indicates the usage level for theis file.
        /// </summary>
        public enum FileLevel : int
        {
            /// <summary>
            /// If this data set was extracted from firmware file.
            /// </summary>
            FirmwareFile = 0,
            /// <summary>
            /// If this data set was creted for an OEM specific file.
            /// </summary>
            OemAppFile = 1,
            /// <summary>
            /// If this data set was created for an End User file.
            /// </summary>
            EndUserFile = 2
        }

        /// <summary>
        /// An enumeration of all possible OEM app file ressource type.
        /// </summary>
        public enum FileApplicationType : int
        {
            /// <summary>
            /// Indicates this file is a OEM app menu set description file.
            /// </summary>
            MenuSetFile = 0,
            /// <summary>
            /// Indicates this file is a macro description file.
            /// </summary>
            MacroFile = 1
        }

        internal List<ExtraDefinitionVisibilitySet> visibilitySetDefs;
        FileLevel visibilityLevel;                           /* bit[9:8] 0x00 this data set was extracted from firmware file,
                                                                         0x01 this data set was creted for an OEM specific file
                                                                         0x02 this data set was created for an End User file */
        FileApplicationType fileApplicationType;             /* bit[11:10] 0x00 OEM app menu set file
                                                                           0x01 OEM app macro file */
        BitArray viewSetIndexBitfield;              /* bit[31:0]  Allow bit to set either VIEW/ACTIVATE depending on position
                                                                    in data set */
        BitArray activeSet1IndexBitset;             /* bit[31:0]  bit0 -> Macro Index zero -> 0x200 or Menu Set -> 64,
                                                                     bit31-> Macro Index 31 -> 0x29F or Menu Set -> E2 */
        BitArray activeSet2MacroIndexBitset;        /* bit = 1, macro ID is present*/


        /// <summary>
        /// Creates an empty visibility set section for the given level and file type.
        /// </summary>
        /// <param name="level">The usage level of the file.</param>
        /// <param name="applicationType">The OEM app file type.</param>
        public UffParVisibilitySet(FileLevel level, FileApplicationType applicationType)
        {
            sectionType = eUFFSectionType.UFFSEC_PAR_VISIBILITY_SET;
            visibilitySetDefs = new List<ExtraDefinitionVisibilitySet>();
            visibilityLevel = level;
            fileApplicationType = applicationType;
            // Each bitfield holds exactly 32 bits, so CopyTo into a one-element int array in
            // SetsInFile and DataUpdate fits.
            viewSetIndexBitfield = new BitArray(32);
            activeSet1IndexBitset = new BitArray(32);
            activeSet2MacroIndexBitset = new BitArray(32);
        }

        /// <summary>
        /// Add a set defintion to specify same definitions in many different sets. When the 
        /// specified PassCode is in one of the visible menu, the specified set number
        /// will also be visible. Each visible set referenced by the MoveFromSets are hard
        /// removed from visible and moved to the targeted set.<para />
        /// If the SetNumber is already in the list, the MoveFromSets of the new add is combined
        /// with the one of the existing target.
        /// </summary>
        /// <param name="passcode">The PassCode to add to the target cluster set.</param>
        /// <param name="setNumber">The OEM App Set to Add.</param>
        /// <param name="moveFromSets">A list of the set from which to hide the definition.</param>
        public void AddVisibilitySetDefinition(uint passcode, byte setNumber, UInt16 moveFromSets)
        {
            // Each call appends a separate entry. ToList writes only the low 24 bits of passcode,
            // and entries are written only when the file type is MenuSetFile.
            visibilitySetDefs.Add(new ExtraDefinitionVisibilitySet(passcode, setNumber, moveFromSets));
        }

        /// <summary>
        /// How many definitions are present in this file.
        /// </summary>
        public int SetsInFile
        {
            // Returns the view bitfield as one 32-bit word in file form, not a count. The stored
            // bits are shifted right by one to undo the shift applied in DeSerialize. Example:
            // stored bits 1 and 2 set (0x6) give 3. For a MenuSetFile at FirmwareFile level, an
            // empty field yields 1.
            get {
                int[] setsInFile = new int[1];

                viewSetIndexBitfield.CopyTo(setsInFile, 0);
                // Unsigned shift, so a set bit 31 moves to bit 30 instead of being copied back
                // into bit 31.
                setsInFile[0] >>>= 1;
                if ((fileApplicationType == FileApplicationType.MenuSetFile) && (visibilityLevel == FileLevel.FirmwareFile))
                {
                    // default value if no set activated
                    if (setsInFile[0] == 0)
                        return 1;
                }
                return setsInFile[0];
            }
        }

        /// <summary>
        /// Add a given set number to the visible sets.
        /// </summary>
        /// <param name="setId">The set number to make visible.</param>
        public void AddMenuSetId(UInt16 setId)
        {
            // The BitArray holds 32 bits, so 31 is the highest accepted index.
            if (setId > 31)
                throw new ArgumentException("Menu set ID must be less than 32.");
            viewSetIndexBitfield.Set(setId, true);
        }

        /// <summary>
        /// Add a given Macro number to the visible sets.
        /// </summary>
        /// <param name="setIndex">The Macro number to make visible.</param>
        public void AddMacroId(UInt16 setIndex)
        {
            if (setIndex > 31)
                throw new ArgumentException("Macro ID must be less than 32.");
            // Writes the same bitfield as AddMenuSetId; both set bits in viewSetIndexBitfield.
            viewSetIndexBitfield.Set(setIndex, true);
        }

        /// <summary>
        /// Add a given set number to the activated sets.
        /// </summary>
        /// <param name="setIndex">The set indentification to activate.</param>
        public void AddSet1Index(UInt16 setIndex)
        {
            if (setIndex > 31)
                throw new ArgumentException("Macro ID must be less than 32.");
            activeSet1IndexBitset.Set(setIndex, true);
        }
 
        /// <summary>
        /// Add a given macro to the activated macros.
        /// </summary>
        /// <param name="macroId">The macro indentification to activate.</param>
        public void AddSet2Index(UInt16 macroId)
        {
            if (macroId > 31)
                throw new ArgumentException("Macro ID must be less than 32.");
            activeSet2MacroIndexBitset.Set(macroId, true);
        }
        /// <summary>
        /// Perform serialization of this instance to the given stream.
        /// </summary>
        /// <param name="writer">The writer in which to write the instance state.</param>
        public override void Serialize(BinaryWriter writer)
        {
            // ClientData is regenerated from the current fields so the base writes them rather
            // than an earlier array.
            DataUpdate();
            base.Serialize(writer);
        }

        /// <summary>
        /// Retreive the state of the object using the reader given by parameter.
        /// </summary>
        /// <param name="reader">The reader from which we will read this instance state.</param>
        public override void DeSerialize(BinaryReader reader)
        {
            // Payload: a header word (bits 0-7 extra definition count, 8-9 level, 10-11
            // application type), then the view, Set1 and Set2 words, then two words per extra
            // definition. Masked values without a named member (level 3, type 2 or 3) are cast
            // without a check.
            UInt32 fieldBuffer;
            byte numberOfDefinitions;
            int moveSets;

            fieldBuffer = reader.ReadUInt32();
            // number of extra set definition to read
            numberOfDefinitions = (byte)(fieldBuffer & 0xFF);
            // section information
            visibilityLevel =  (FileLevel)((fieldBuffer >> 8) & 0x03);
            fileApplicationType = (FileApplicationType)((fieldBuffer >> 10) & 0x03);
            // Kept one position left of its file form; SetsInFile shifts it back when the section
            // is written.
            viewSetIndexBitfield = new BitArray(new Int32[1] { reader.ReadInt32() << 1 });
            activeSet1IndexBitset = new BitArray(new Int32[1] { reader.ReadInt32() });
            activeSet2MacroIndexBitset = new BitArray(new Int32[1] { reader.ReadInt32() });
            for (moveSets = 0; moveSets < numberOfDefinitions; moveSets++)
            {
                // The check is inside the loop, so a non-menu-set file is rejected only if it
                // declares at least one definition. A count of 0 passes.
                if (fileApplicationType != FileApplicationType.MenuSetFile)
                    throw new Exception(String.Concat(sectionType.ToString(), " - extra definitions are not allowed for ", fileApplicationType));
                visibilitySetDefs.Add(new ExtraDefinitionVisibilitySet(reader));
            }
            // Rebuilds ClientData from the fields just parsed. For a MenuSetFile at FirmwareFile
            // level, an empty view word comes back as 1.
            DataUpdate();
            base.DeSerialize(reader);
        }

        /// <summary>
        /// How many extra sets need to be moved from visible sets.
        /// </summary>
        public byte NumberOfExtraDefinitions
        {
            get {
                if (fileApplicationType == FileApplicationType.MenuSetFile)
                    return (byte)visibilitySetDefs.Count();
                return 0;
            }
        }


        /// <summary>
        /// Generate the byte array ready to be serialized.
        /// </summary>
        private void DataUpdate()
        {
            List<uint> l_data;
            uint field;
            int[] bits;

            l_data = new List<uint>();

            // Header word: count in bits 0-7, level from bit 8, type from bit 10. Example:
            // MenuSetFile, OemAppFile level and 2 definitions give 0x102.
            field = NumberOfExtraDefinitions | ((uint)fileApplicationType << 10) |
                                               ((uint)visibilityLevel << 8) |
                                               NumberOfExtraDefinitions;
            l_data.Add(field);
            // The view word goes out through SetsInFile, so the stored one-bit shift is undone
            // here.
            l_data.Add((uint)SetsInFile);

            bits = new int[1];

            // bits is reused; each CopyTo overwrites its single element.
            activeSet1IndexBitset.CopyTo(bits, 0);
            l_data.Add((uint)bits[0]);

            activeSet2MacroIndexBitset.CopyTo(bits, 0);
            l_data.Add((uint)bits[0]);

            // Same condition as NumberOfExtraDefinitions, which is 0 for other types. This keeps
            // the header count equal to the number of definition pairs appended.
            if (fileApplicationType == FileApplicationType.MenuSetFile)
            {
                foreach (var defSet in visibilitySetDefs)
                {
                    l_data.AddRange(defSet.ToList());
                }
            }

            ClientData = l_data.ToArray();
        }

        /// <summary>
        /// The name of this node.
        /// </summary>
        public override string NodeName
        {
            get {
                return sectionType.ToString() + " - Scope for " + Environment.NewLine +
                       "Application: " + fileApplicationType + ", Level: " + visibilityLevel;
            }
        }

        /// <summary>
        /// General information for the node.
        /// </summary>
        public override string NodeInfo
        {
            get {
                StringBuilder fileDescription;
                Int32 bitIndex;

                fileDescription = new StringBuilder();

                fileDescription.AppendLine(String.Concat("Extra definition number: ", NumberOfExtraDefinitions));

                fileDescription.AppendLine("Visible set index bit map:");
                // Indexes are those of the stored bitfield, which DeSerialize keeps one position
                // left of the file word.
                for (bitIndex = 0; bitIndex < viewSetIndexBitfield.Count; bitIndex++)
                {
                    fileDescription.AppendLine(String.Concat("Bit:(", bitIndex.ToString().PadRight(2), "), Value:", viewSetIndexBitfield[bitIndex]));
                }

                fileDescription.AppendLine("Set1 record set index:");
                for (bitIndex = 0; bitIndex < activeSet1IndexBitset.Count; bitIndex++)
                {
                    fileDescription.AppendLine(String.Concat("Bit:(", bitIndex.ToString().PadRight(2), "), Value:", activeSet1IndexBitset[bitIndex]));
                }

                fileDescription.AppendLine("Macro ID record set index:");
                for (bitIndex = 0; bitIndex < activeSet2MacroIndexBitset.Count; bitIndex++)
                {
                    fileDescription.AppendLine(String.Concat("Bit:(", bitIndex.ToString().PadRight(2), "), Value:", activeSet2MacroIndexBitset[bitIndex]));
                }

                // Same condition as serialization: definitions of other file types are neither
                // written nor shown.
                if (fileApplicationType == FileApplicationType.MenuSetFile)
                {
                    foreach (var addSummaSet in visibilitySetDefs)
                    {
                        fileDescription.AppendLine(addSummaSet.ToString());
                    }
                }

                return fileDescription.ToString();
            }
        }

        /// <summary>
        /// Define the definition of additional summa sets. This based on specific Passcode.
        /// </summary>
        internal class ExtraDefinitionVisibilitySet
        {
            /// <summary>
            /// The passcode to parent set (menu or not) must other removed from visibility.
            /// </summary>
            public UInt32 PassCode { get; private set; }
            /// <summary>
            /// The summa set confitioned by set number.
            /// </summary>
            public byte SetNumber { get; private set; }
            /// <summary>
            /// A bit set of all parent sets from which the summa set must be removed from.
            /// </summary>
            public UInt16 MoveFromSets { get; private set; }

            /// <summary>
            /// A basic constructor for a new summa set definition. It is specified by
            /// a passcode activating a specific summa set, while removing all other
            /// sets listed in the bit set.
            /// </summary>
            /// <param name="passcode">The passcode activating the summa set.</param>
            /// <param name="setNbr">The actual summa set number to activate.</param>
            /// <param name="moveFromSets">The menu from which to remove visibility of the summa set.</param>
            public ExtraDefinitionVisibilitySet(UInt32 passcode, byte setNbr, UInt16 moveFromSets)
            {
                // Stored unmasked. PassCode bits above 23 are dropped only when ToList builds the
                // words.
                PassCode = passcode;
                SetNumber = setNbr;
                MoveFromSets = moveFromSets;
            }

            /// <summary>
            /// Create a new definition using the binary stream given by the reader.
            /// </summary>
            /// <param name="rdr">>The reader from which to retreive the binary stream of definition and its parents.</param>
            public ExtraDefinitionVisibilitySet(BinaryReader rdr)
            {
                UInt32 tmpField;

                // First word: SetNumber in bits 24-31, PassCode in bits 0-23. Second word:
                // MoveFromSets in the low 16 bits, with the upper 16 ignored. Example: 0x05001234
                // gives SetNumber 5 and PassCode 0x1234.
                tmpField = rdr.ReadUInt32();
                SetNumber = (byte)(tmpField >> 24);
                PassCode = tmpField & 0xFFFFFF;

                tmpField = rdr.ReadUInt32();

                MoveFromSets = (ushort)(tmpField & 0x0000FFFF);
            }

            /// <summary>
            /// Convert the definition to a list of bytes ordered according to the UFF specification.
            /// </summary>
            /// <returns>The list of bytes to be serialized with the &lt;user&gt; section.</returns>
            public List<UInt32> ToList()
            {
                // Inverse of the reading constructor. The upper half of the second word is always
                // written as zero.
                return new List<UInt32>() {
                    ((uint)SetNumber << 24)|(PassCode & 0xFFFFFF),
                    MoveFromSets
                };
            }

            /// <summary>
            /// Set the definition in a string to be presented by UFF editor GUI application.
            /// </summary>
            /// <returns>A formated string of the definition.</returns>
            public override string ToString()
            {
                StringBuilder strBuild;

                strBuild = new StringBuilder();
                strBuild.AppendLine("Summa set association for the given passcode.");
                strBuild.AppendLine("Passcode(32bits): " + PassCode.ToString("x"));
                strBuild.AppendLine("Set Number(4bits): " + SetNumber.ToString("X"));
                strBuild.AppendLine("Sets To Be Invisible(16bits): " + MoveFromSets.ToString("x"));
                return strBuild.ToString();
            }
        }
    }
}
