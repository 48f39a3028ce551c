using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UffTool.UffSections
{
    /// <summary>
    /// Base class for all Uff section types. Sections can have sub-sections.
    /// </summary>
    public abstract class UFFBase
    {
        /// <summary>
        /// Static value specifying the size, in bytes, of the section header.
        /// </summary>
        internal static uint sectionSize = 0;

        /// <summary>
        /// Stores the actual section data type
        /// </summary>
        protected eUFFSectionType sectionType;

        /// <summary>
        /// Section size, in bytes.
        /// </summary>
        protected uint SectionSize;

        /// <summary>
        /// Size of this section, in bytes, excluding its header size.
        /// </summary>
        protected uint Length;

        /// <summary>
        /// Section data. All derivatives of this type are responsible for validating 
        /// data integrity on both serialization and deserialization.
        /// </summary>
        uint[] Data;

        /// <summary>
        /// Client data, usually characteristic of a specific device or Uff usage.
        /// </summary>
        protected uint[] ClientData;

        /// <summary>
        /// When true the section CRC is not computed.
        /// </summary>
        internal static bool EncryptionOn = false;

        /// <summary>
        /// List of all UFF object types that are 
        /// contained in this section.
        /// </summary>
        protected List<UFFBase> SubSections;

        /// <summary>
        /// CRC
        /// </summary>
        uint _crc;

        /// <summary>
        /// CRC for the section
        /// </summary>
        public uint Crc { get { return _crc; } set { _crc = value; } }

        /// <summary>
        /// Provides the etSectionType value for this section.
        /// </summary>
        public eUFFSectionType SectionType
        {
            get { return this.sectionType; }
        }

        /// <summary>
        /// Returns the name of the section node.
        /// </summary>
        /// <value>Name of the node.</value>
        public abstract string NodeName { get; }

        /// <summary>
        /// Returns the node info describing this section.
        /// </summary>
        /// <value>The node info.</value>
        public abstract string NodeInfo { get; }

        /// <summary>
        /// Creates a new instance of the UffSection class. Sections 
        /// are capable of containing other sections, arrays or Uff objects.
        /// </summary>
        protected UFFBase()
        {
            // Three words make up an empty section: the CRC, the section type and the section
            // size. Client data is added on top of this in Serialize.
            this.Length = 3;
            this.SectionSize = Length;
            this.SubSections = new List<UFFBase>();
        }

        /// <summary>
        /// Builds the section data and writes the CRC followed by the
        /// section data out to the supplied writer.
        /// </summary>
        /// <param name="writer">Streaming instance</param>
        public virtual void Serialize(BinaryWriter writer)
        {
            int cdLength = 0;
            Crc16 crc16;

            if (ClientData != null)
                cdLength = ClientData.Length;

            // Data holds the type and size words plus the client data; the CRC is kept apart. With
            // Length 3 and 4 client words it has 3 - 1 + 4 = 6 entries. Length must stay at least
            // 3 so that indices 0 and 1 exist.
            Data = new uint[cdLength + (Length - 1)];

            // Counts every uint that gets written, CRC included. For example, 3 + 4 = 7 words,
            // which is the CRC followed by the 6 Data words.
            SectionSize = (uint)(Length + cdLength);

            Data[0] = (uint)this.sectionType;

            // The size is stored inside Data, so it is covered by the CRC along with the type and
            // client data.
            Data[1] = SectionSize;

            if (ClientData != null)
                Array.Copy(ClientData, 0, Data, 2, ClientData.Length);

            // With EncryptionOn the CRC is not recomputed, so whatever value Crc already holds is
            // written.
            if (Data.Length > 0 && !EncryptionOn)
            {
                crc16 = new Crc16();

                Crc = crc16.ComputeUInt32Checksum(Data);
            }

            SectionSize = (uint)(Length + cdLength);

            // The CRC word comes before the data it covers, so a reader gets the checksum first.
            writer.Write(this.Crc);

            foreach (uint v in Data)
                writer.Write(v);
        }

        /// <summary>
        /// Rebuilds the section data and its CRC from the section type and client data.
        /// </summary>
        /// <param name="reader">Streaming instance</param>
        public virtual void DeSerialize(BinaryReader reader)
        {
            int cdLength = 0;
            Crc16 crc16;

            if (ClientData != null)
                cdLength = ClientData.Length;

            // Builds the same words and CRC as Serialize but writes nothing. Afterwards Crc equals
            // the value Serialize would write.
            Data = new uint[cdLength + (Length - 1)];

            SectionSize = (uint)(Length + cdLength);

            Data[0] = (uint)this.sectionType;

            Data[1] = SectionSize;

            if (ClientData != null)
                Array.Copy(ClientData, 0, Data, 2, ClientData.Length);

            if (Data.Length > 0 && !EncryptionOn)
            {
                crc16 = new Crc16();

                Crc = crc16.ComputeUInt32Checksum(Data);
            }

            SectionSize = (uint)(Length + cdLength);
        }

        /// <summary>
        /// All child sections must override this method so that only 
        /// valid UFF section child types are added to the current section.
        /// </summary>
        /// <param name="sect">Section to add.</param>
        public virtual void AddSubSection(UFFBase sect)
        {
            // By default a section takes no children, so its SubSections list stays empty.
            throw new NotSupportedException("Cannot add a subsection to " + this.GetType().ToString());
        }

        /// <summary>
        /// Checks to see if the specified UffSection has been added 
        /// to the current SubSections list.
        /// </summary>
        /// <param name="sec">Section to look for.</param>
        /// <returns>True if present, false if not.</returns>
        public bool HasSubSection(UFFBase sec)
        {
            // The lookup uses the section's Equals, which is reference equality unless a derived
            // class overrides it.
            return this.SubSections.Contains(sec);
        }

        /// <summary>
        /// Builds a hierarchy based on the SubSections object type. 
        /// Every section is represented as a UffTreeNode holding 
        /// the nodes of its SubSections.
        /// </summary>
        /// <returns>UffTreeNode that houses a tree of SubSections.</returns>
        public virtual UffTreeNode GetNode()
        {
            UffTreeNode myNode = 
                new UffTreeNode(
                    this.NodeName, 
                    this.NodeInfo);

            // This recurses through every descendant, so the section hierarchy must not contain
            // cycles.
            this.SubSections
                .ForEach((s) => myNode.AddChildNode(s.GetNode()));

            return myNode;
        }

        /// <summary>
        /// Accessor used on child sections to keep track of section count. This 
        /// method should not be used by the parent application and should be
        /// implemented with care in child sections.
        /// </summary>
        internal virtual uint SectionCount
        {
            get
            {
                // Counts this section plus all of its descendants. For example, a section with two
                // childless subsections gives 3.
                uint sectionCount = 1;

                foreach (UFFBase ubc in this.SubSections)
                    sectionCount += ubc.SectionCount;

                return sectionCount;
            }
        }

        /// <summary>
        /// Builds a tree of all children objects that can then 
        /// be written out to a text file that is human readable.
        /// </summary>
        /// <param name="indent">Indentation.</param>
        /// <returns>Tree.</returns>
        public string ToString(int indent)
        {
            // Two spaces per level. At indent 2 the name gets 4 spaces and the info line gets 6,
            // while subsections are printed one level deeper.
            string indentation = new String(' ', indent * 2);

            StringBuilder sb = new StringBuilder();

                sb.AppendLine(indentation + this.NodeName);

                sb.AppendLine(indentation + "  " + this.NodeInfo);

            foreach (UFFBase ufb in this.SubSections)
                sb.Append(ufb.ToString(indent + 1));

            return sb.ToString();
        }
    }
}
