namespace UffTool.UffSections {
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class UffIfSection : UFFBase {
        /// <summary>
        /// Bits 0-7 are the parameter index, 8-15 the group and 16-31 the comparison function. For
        /// example, index 5, group 2 and function value 3 give 0x00030205.
        /// </summary>
        private uint m_Id; // Parameter index, group and comparison function bit fields
        private uint m_SelectorParam; // Selector value

        private static ushort m_IfSecId;

        private bool m_SkipEndSection;
        private uint m_IfSectionId; // ID that points to the end section

        /// <summary>
        /// Running IF section ID
        /// </summary>
        public static ushort TotalAmountOfIfSections {
            get { return m_IfSecId; }
        }

        /// <summary>
        /// Creates an IF section with the next running IF section id
        /// </summary>
        public UffIfSection() {
            this.sectionType = eUFFSectionType.UFFSEC_IF;
            // Ids come from a counter that is shared by all instances and pre-incremented, so the
            // first IF section gets 1. The ushort counter wraps to 0 after 65535.
            this.m_IfSectionId = ++m_IfSecId;
        }

        /// <summary>
        /// Reset the if section id
        /// </summary>
        internal static void ResetSectionId() {
            // Call this before building a new file so that its IF ids start again at 1.
            m_IfSecId = 0;
        }

        /// <summary>
        /// Determines the IF criteria. 
        /// </summary>
        public byte ParameterIndex {
            get { return (byte)this.m_Id; }
            set {
                this.m_Id &= 0xFFFFFF00;
                this.m_Id |= value;
            }
        }

        /// <summary>
        /// Determines in which group the parameters are situated. THIS IS NOT USED IN CDF FILES
        /// </summary>
        public byte Group {
            get { return (byte)(this.m_Id >> 8); }
            set {
                this.m_Id &= 0xFFFF00FF;
                this.m_Id |= (uint)value << 8;
            }
        }

        /// <summary>
        /// Determines the comparison function &lt;,&gt;,&lt;=,&gt;= and == and !=
        /// </summary>
        public CompFunc ComparisonFunc {
            get { return (CompFunc)(this.m_Id >> 16); }
            set {
                // Masking with 0xFFFF clears all upper 16 bits before the new function value is
                // placed there.
                this.m_Id &= 0xFFFF;
                this.m_Id |= (uint)value << 16;
            }
        }

        /// <summary>
        /// ID that points to an end section
        /// </summary>
        public uint IfSectionId {
            get { return this.m_IfSectionId; }
        }

        /// <summary>
        /// Value that is used to compare with using the comparison function
        /// </summary>
        public uint SelectorValue {
            get { return this.m_SelectorParam; }
            set { this.m_SelectorParam = value; }
        }

        /// <summary>
        /// Gets the list of subsections
        /// </summary>
        public List<UFFBase> GetSubSections() {
            return this.SubSections;
        }

        /// <summary>
        /// Sets the client data that will be serialized 
        /// Call this function after setting the public properties 
        /// </summary>
        private void SetBaseData() {
            this.ClientData = new uint[3];
            // The word order is fixed: section id, packed criteria, then selector value.
            // DeSerialize reads them back in the same order.
            this.ClientData[0] = this.m_IfSectionId;
            this.ClientData[1] = this.m_Id;
            this.ClientData[2] = this.m_SelectorParam;
        }

        /// <summary>
        /// Serializes the data into the ouput stream
        /// </summary>
        /// <param name="writer">Output stream</param>
        public override void Serialize(BinaryWriter writer) {
            this.SetBaseData();
            base.Serialize(writer);

            // Subsections follow the IF words directly and the end section comes last. The stream
            // order is therefore IF, body, then IF_END with the same id.
            foreach (UFFBase sub in this.SubSections) {
                try {
                    sub.Serialize(writer);
                } catch (Exception) {
                    throw new SystemException("Failed to serialize subsection: " + sub);
                }
            }

            if (!this.m_SkipEndSection) {
                UffIfEndSection end = new UffIfEndSection(m_IfSectionId);
                end.Serialize(writer);
            }
        }

        /// <summary>
        /// Add a sub section
        /// </summary>
        /// <param name="sect">A subsection</param>
        public override void AddSubSection(UFFBase sect) {
            this.SubSections.Add(sect);
        }

        public override string NodeName {
            get {
                return this.sectionType.ToString();
            }
        }

        public override string NodeInfo {
            get {
                return "id " + this.m_IfSectionId + "   GR: " + this.Group + "   PAR: " + this.ParameterIndex + "   CF: " + this.ComparisonFunc + "   V: " + this.SelectorValue;
            }
        }

        /// <summary>
        /// Add subsections to element as a range
        /// </summary>
        /// <param name="range">IEnumerable of UFFBase type</param>
        public void AddSubSectionRange(IEnumerable<UFFBase> range) {
            this.SubSections.AddRange(range);
        }

        /// <summary>
        /// Deserializes the data from the input stream
        /// </summary>
        /// <param name="reader">Input stream</param>
        public override void DeSerialize(BinaryReader reader) {
            this.m_IfSectionId = reader.ReadUInt32();

            // Raises the shared counter to the highest id loaded, so IF sections created
            // afterwards take ids above every loaded one. The cast keeps only the low 16 bits.
            if (m_IfSectionId > m_IfSecId) {
                m_IfSecId = (ushort)this.m_IfSectionId;
            }

            this.m_Id = reader.ReadUInt32();
            this.m_SelectorParam = reader.ReadUInt32();
            this.SetBaseData();
            base.DeSerialize(reader);
        }

        internal override uint SectionCount {
            get { return 1 + base.SectionCount; }
        }
    }
}
