using System.IO;

namespace UffTool.UffSections
{
    /// <summary>
    /// UFF version section: the version words of the file.
    /// </summary>
    public class UffVersion : UFFBase
    {
        /// <summary>
        /// Creates an empty version section
        /// </summary>
        public UffVersion()
        {
            // Sets the type reported in NodeName.
            sectionType = eUFFSectionType.UFFSEC_UFF_VERSION;
        }

        /// <summary>
        /// Reads the version words of the section
        /// </summary>
        /// <param name="reader">Input stream</param>
        public override void DeSerialize(BinaryReader reader)
        {
            // Reads sectionSize - 3 words, the same count UffVersionInterfaceCheck uses when it
            // has extended words.
            ClientData = new uint[UFFBase.sectionSize - 3];
            for (int i = 0; i < ClientData.Length; i++)
            {
                ClientData[i] = reader.ReadUInt32();
            }
            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            get { return sectionType.ToString(); }
        }

        public override string NodeInfo
        {
            // Before any read, this shows "Version: " with nothing after it. Words 1, 2, 3 show as
            // "1.2.3".
            get { return "Version: " + string.Join(".", ClientData ?? new uint[0]); }
        }
    }
}
