namespace UffTool.UffSections {
    using System.IO;

    /// <summary>
    /// This section signals the end of an if section
    /// </summary>
    public class UffIfEndSection : UFFBase {
        private uint m_IfSectionId; // ID that points to an if starting section

        /// <summary>
        /// Creates the end section of the IF section with the given id
        /// </summary>
        /// <param name="ifSectionId">ID of the if starting section</param>
        public UffIfEndSection(uint ifSectionId) {
            this.sectionType = eUFFSectionType.UFFSEC_IF_END;
            this.m_IfSectionId = ifSectionId;
        }

        /// <summary>
        /// ID that points to an if starting section
        /// </summary>
        public uint IfSectionId {
            get { return this.m_IfSectionId; }
        }

        /// <summary>
        /// Deserializes the data from the input stream
        /// </summary>
        /// <param name="reader">Input stream</param>
        public override void DeSerialize(BinaryReader reader) {
            // Overwrites the id given to the constructor with the one stored in the stream. Only
            // this one word is read here.
            this.m_IfSectionId = reader.ReadUInt32();
        }

        public override string NodeName {
            get {
                return this.sectionType.ToString();
            }
        }

        public override string NodeInfo {
            get {
                return "ifid " + this.m_IfSectionId;
            }
        }

        public override UffTreeNode GetNode() {
            return new UffTreeNode(this.NodeName, this.NodeInfo);
        }

        /// <summary>
        /// Serializes the data into the ouput stream
        /// </summary>
        /// <param name="writer">Output stream</param>
        public override void Serialize(BinaryWriter writer) {
            // The end section carries a single word, the id of the IF section it closes. It must
            // equal IfSectionId of the matching UffIfSection.
            this.ClientData = new uint[1];
            this.ClientData[0] = this.m_IfSectionId;
            base.Serialize(writer);
        }
    }
}
