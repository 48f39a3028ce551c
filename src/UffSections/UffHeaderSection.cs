namespace UffTool.UffSections {
    using System.Collections.Generic;
    using System.IO;

    public class UffHeaderSection : UFFBase {
        public uint SectionCountInFile; /// Amount of sections in uff file including all sub-sections
        private List<uint> m_UffVersion;
        private int m_HdrSectionSize;

        /// <summary>
        /// Creates an empty header section
        /// </summary>
        public UffHeaderSection() {
            this.sectionType = eUFFSectionType.UFFSEC_UFF_HEADER;
            this.m_UffVersion = new List<uint>();
        }

        /// <summary>
        /// Creates a header section for a file of the given section count
        /// </summary>
        /// <param name="sectionCountInFile">Amount of sections in the file, the header included</param>
        public UffHeaderSection(uint sectionCountInFile) : this() {
            this.SectionCountInFile = sectionCountInFile;
        }

        /// <summary>
        /// Size of the header section
        /// </summary>
        public int HdrSectionSize {
            get { return this.m_HdrSectionSize; }
            set { this.m_HdrSectionSize = value; }
        }

        /// <summary>
        /// Serializes the data into the ouput stream
        /// </summary>
        /// <param name="writer">Output stream</param>
        public override void Serialize(BinaryWriter writer) {
            // Rebuilds ClientData from the current fields on every write, so changes made after
            // construction are not lost.
            this.SetBaseData();
            base.Serialize(writer);
        }

        /// <summary>
        /// Sets the client data that will be serialized 
        /// Call this function after setting the public properties 
        /// </summary>
        public void SetBaseData() {
            int cnt = this.m_UffVersion.Count;
            this.ClientData = new uint[1 + cnt];

            // Word 0 is the section count and the version words follow in list order. For example,
            // a header with two version words yields three words of client data.
            this.ClientData[0] = this.SectionCountInFile;
            for (int i = 0; i < cnt; ++i) {
                this.ClientData[1 + i] = this.m_UffVersion[i];
            }
        }

        /// <summary>
        /// Deserializes the data from the input stream
        /// </summary>
        /// <param name="reader">Input stream</param>
        public override void DeSerialize(BinaryReader reader) {
            this.SectionCountInFile = reader.ReadUInt32();

            this.m_UffVersion = new List<uint>();
            // HdrSectionSize must be set before this call. The loop reads HdrSectionSize - 4
            // version words, and none when the size is 4 or less.
            for (int i = 0; i < (this.HdrSectionSize - 4); ++i) {
                this.m_UffVersion.Add(reader.ReadUInt32());
            }
            // ClientData is rebuilt from the parsed values before the base class continues with
            // the stream.
            this.SetBaseData();
            base.DeSerialize(reader);
        }

        public override string NodeName {
            get {
                return eUFFSectionType.UFFSEC_UFF_HEADER.ToString() + "  Total sections: " + SectionCountInFile + "  Header size: " + HdrSectionSize;
            }
        }

        public override string NodeInfo {
            get {
                return string.Empty;
            }
        }

        public uint GetCrc() {
            return Crc;
        }
    }
}
