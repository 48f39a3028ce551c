using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UffTool.UffSections
{
    /// <summary>
    /// Class that encapsulates the Non-UFF Data Info section of a UFF
    /// </summary>
    public class UffNonUffDataInfo : UFFBase
    {
        /// <summary>
        /// the file length (when not specified, the total length of the data section is used)
        /// </summary>
        int fileLength = -1;
        /// <summary>
        /// the file CRC 
        /// </summary>
        uint fileCRC;

        protected DataType NonUffDataType;
        protected uint NonUffDataMajorVersion;
        protected uint NonUffDataMinorVersion;
        protected CrcType NonUffDataCrcType;
        protected uint NonUffDataCrc;
        protected Compression NonUffDataCompressStatus;
        protected uint NonUffDataLocation;
		protected List<NonUffDataParameter> NonUffDataParameters;
		internal List<byte> dataContent;

        /// <summary>
        /// Create an empty Non-UFF data info section
        /// </summary>
        public UffNonUffDataInfo()
        {
            sectionType = eUFFSectionType.UFFSEC_NONUFFDATA_INFO;
            // The lists start empty so AddNonUffDataParameter, AddDataContent and DeSerialize can
            // append without null checks.
            NonUffDataParameters = new List<NonUffDataParameter>();
            dataContent = new List<byte>();
        }

        /// <summary>
        /// Add Non-Drive specific parameters
        /// </summary>
        /// <param name="group"></param>
        /// <param name="index"></param>
        public void AddNonUffDataParameter(byte group, byte index)
        {
            NonUffDataParameters.Add(new NonUffDataParameter(group, index));
        }

        /// <summary>
        /// add some content of the Non-UFF data (binary)
        /// </summary>
        /// <param name="data"></param>
        public void AddDataContent(byte[] data)
        {
            // Content accumulates across calls. Length and CRC are derived from the concatenation.
            dataContent.AddRange(data);
        }
        /// <summary>
        /// NodeName
        /// </summary>
        public override string NodeName
        {
            get
            {
                return sectionType.ToString() + "NonDriveSection = " + this.NonUffDataType + System.Environment.NewLine;
            }
        }

        /// <summary>
        /// NodeDetail
        /// </summary>
        public override string NodeInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // The first two lines show the fixed header words 1 and 0 that SetBaseData writes
                // and DeSerialize requires.
                sb.AppendLine("\0 = 1");
                sb.AppendLine("\0 = 0");
                sb.AppendLine("DataContentType = " + NonUffDataType);
                sb.AppendLine("MajorRevision = " + NonUffDataMajorVersion);
                sb.AppendLine("MinorRevision = " + NonUffDataMinorVersion);
                sb.AppendLine("CRCType = " + NonUffDataCrcType);
                sb.AppendLine("DataContentCRC = " + FileCRC.ToString("x"));
                sb.AppendLine("CompressionFlag = " + NonUffDataCompressStatus);
                // FileLength and FileCRC show the read values when a length was deserialized or
                // assigned. Otherwise they show values derived from the current content.
                sb.AppendLine("DataContentLenght = " + FileLength);
                sb.AppendLine("DataContentLocation = " + NonUffDataLocation);
                sb.AppendLine("NumberOfParameters = " + NonUffDataParameters.Count);

                foreach (var item in NonUffDataParameters)
                {
                    sb.AppendLine("NonUffParameter = group:" + item.group + " - index:" + item.index);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// support compression
        /// </summary>
        public static bool SupportsCompression { get { return true; } }

        /// <summary>
        /// Length of the content
        /// </summary>
        public uint FileLength
        {
            // A negative fileLength means no length was assigned. In that case the length is
            // derived from the current content, and FileCRC at 121 falls back the same way.
            get { return (fileLength < 0) ? this.DataSection.FileLength : ((uint)(fileLength)); }
            set { fileLength = (int)value; }
        }

        /// <summary>
        /// CRC of the content
        /// </summary>
        public uint FileCRC
        {
            get { return (fileLength < 0) ? this.DataSection.NonUffDataCRC : fileCRC; }
            set { fileCRC = value; }
        }

        /// <summary>
        /// the data section of the Non-UFF data
        /// </summary>
        public UffEndAndNonUffData DataSection { get { return new UffEndAndNonUffData(dataContent,NonUffDataCompressStatus == Compression.Puff); } }

        /// <summary>
        /// whether the Non-UFF data is compressed
        /// </summary>
        public bool NonUffDataCompressed { get; set; }


        /// <summary>
        /// Create a language resource instance with the given parameters
        /// </summary>
        /// <param name="compression"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static UffNonUffDataInfo GetLanguageResourceSection(bool compression = false, uint[] version = null)
        {
            UffNonUffDataInfo l = new UffNonUffDataInfo();
            l.NonUffDataType = DataType.LanguageResource;
            l.NonUffDataCrcType = CrcType.Modbus;
            l.NonUffDataCrc = 0;

            // Both branches leave the location at 0. Only the compression status differs.
            if (compression)
            {
                l.NonUffDataCompressStatus = Compression.Puff;
                l.NonUffDataLocation = 0;
            }
            else
            {
                l.NonUffDataCompressStatus = Compression.None;
                l.NonUffDataLocation = 0;
            }

            // When version is given, it must hold at least two elements (major, minor). Any
            // further elements are ignored.
            if (version == null)
            {
                l.NonUffDataMajorVersion = 0;
                l.NonUffDataMinorVersion = 0;
            }
            else
            {
                l.NonUffDataMajorVersion = version[0];
                l.NonUffDataMinorVersion = version[1];
            }
            // Kept in step with NonUffDataCompressStatus. DataSection reads the status, not this
            // flag.
            l.NonUffDataCompressed = compression;

            return l;
        }

        /// <summary>
        /// Create a logical group instance with the given parameters
        /// </summary>
        /// <param name="compression"></param>
        /// <returns></returns>
        public static UffNonUffDataInfo GetLogicalGroupsSection(bool compression = false)
        {
            UffNonUffDataInfo l = new UffNonUffDataInfo();
            // hardcoded for now
            l.NonUffDataType = DataType.PanelConfig;
            l.NonUffDataMajorVersion = 1;
            l.NonUffDataMinorVersion = 0;
            l.NonUffDataCrc = 0;
            l.NonUffDataCrcType = CrcType.Modbus;
            if (compression)
            {
                l.NonUffDataCompressStatus = Compression.Puff;
                l.NonUffDataLocation = 0;
            }
            else
            {
                l.NonUffDataCompressStatus = Compression.None;
                l.NonUffDataLocation = 0;
            }

            l.NonUffDataCompressed = compression;

            return l;
        }


        /// <summary>
        /// serialize the structure
        /// </summary>
        /// <param name="writer"><see cref="BinaryWriter"/> to use</param>
        public override void Serialize(BinaryWriter writer)
        {
            SetBaseData();
            base.Serialize(writer);
        }

        /// <summary>
        /// Set the basic data for serialize
        /// </summary>
        internal void SetBaseData()
        {
            // The order of these words must match the read order in DeSerialize: 1, 0, type,
            // major, minor, CRC type, CRC, compression, length, location, count, then one packed
            // word per parameter.
            List<uint> content = new List<uint>();
            content.Add(1u);
            content.Add(0u);
            content.Add((uint)NonUffDataType);
            content.Add(this.NonUffDataMajorVersion);
            content.Add(this.NonUffDataMinorVersion);
            content.Add((uint)this.NonUffDataCrcType);
            // CRC and length are always recomputed from dataContent here. Values assigned through
            // FileCRC or FileLength are not what gets written.
            content.Add(this.DataSection.NonUffDataCRC);
            content.Add((uint)this.NonUffDataCompressStatus);
            content.Add(this.DataSection.FileLength);// file length
            content.Add(this.NonUffDataLocation);
            content.Add((uint)NonUffDataParameters.Count);

            foreach (var item in NonUffDataParameters)
            {
                content.Add(item.ToUint32());
            }
            
            this.ClientData = content.ToArray();
        }

        /// <summary>
        /// deserialize the structure
        /// </summary>
        /// <param name="reader"><see cref="BinaryReader"/> to use</param>
        public override void DeSerialize(BinaryReader reader)
        {
            List<uint> content = new List<uint>();

            uint contentType = reader.ReadUInt32();
            content.Add(contentType);
            // The first two header words must be exactly 1 and 0. Any other value aborts with
            // NotSupportedException before the rest of the section is read.
            if (contentType != 1)
                throw new NotSupportedException(this.sectionType.ToString() + " has unknown parameter type: " + contentType);

            contentType = reader.ReadUInt32();
            content.Add(contentType);
            if (contentType != 0)
                throw new NotSupportedException(this.sectionType.ToString() + " has unknown header value: " + contentType);

            this.NonUffDataType = (DataType)reader.ReadUInt32();
            content.Add((uint)this.NonUffDataType);
            this.NonUffDataMajorVersion = reader.ReadUInt32();
            content.Add(this.NonUffDataMajorVersion);
            this.NonUffDataMinorVersion = reader.ReadUInt32();
            content.Add(this.NonUffDataMinorVersion);
            this.NonUffDataCrcType = (CrcType)reader.ReadUInt32();
            content.Add((uint)this.NonUffDataCrcType);
            this.FileCRC = reader.ReadUInt32();
            NonUffDataCompressStatus = (Compression)reader.ReadUInt32();
            this.FileLength = reader.ReadUInt32();
            NonUffDataCompressed = (NonUffDataCompressStatus == Compression.Puff); 
            // FileCRC only returns the stored value once fileLength is non-negative, so this read
            // must come after FileLength is assigned at 270. Otherwise the CRC would be recomputed
            // from the still-empty dataContent.
            content.Add(this.FileCRC);
            content.Add((uint)NonUffDataCompressStatus);
            content.Add(FileLength);
            NonUffDataLocation = reader.ReadUInt32();
            content.Add(NonUffDataLocation);
            var parameterCount = reader.ReadUInt32();
            content.Add(parameterCount);

            for (uint x = 0; x < parameterCount; x++)
            {
                content.Add(reader.ReadUInt32());
                // Parameters are appended to the existing list, so deserializing into an instance
                // that already holds parameters keeps the old ones as well.
                NonUffDataParameters.Add(new NonUffDataParameter(content.Last()));
            }

            // ClientData is rebuilt in the same word order SetBaseData produces, before the base
            // class reads the remainder of the section.
            this.ClientData = content.ToArray();

            base.DeSerialize(reader);
        }

        /// <summary>
        /// additional data parameter for the Non-UFF data
        /// </summary>
        protected struct NonUffDataParameter
        {
            internal byte group;
            internal byte index;

            /// <summary>
            /// Constructor that accepts both values
            /// </summary>
            /// <param name="g"></param>
            /// <param name="i"></param>
            public NonUffDataParameter(byte g, byte i) { group = g; index = i; }

            /// <summary>
            /// Constructor that accepts a uint 
            /// </summary>
            /// <param name="val"></param>
            public NonUffDataParameter(uint val) { index = (byte)(val & 0xFF); group = (byte)(val >> 8); }

            /// <summary>
            /// return the instance data as a uint
            /// </summary>
            /// <returns></returns>
            public uint ToUint32() { return (((uint)group) << 8) + index; }
        }

        /// <summary>
        /// Type of CRC used for the content
        /// </summary>
        public enum CrcType : uint
        {
            /// <summary>
            /// ignore the CRC
            /// </summary>
            IgnoreCRC = 0x0,// Default
            /// <summary>
            /// ModBus CRC
            /// </summary>
            Modbus = 40961, // 0xA001
            }

        /// <summary>
        /// Where is the Language Resource Data from?
        /// </summary>
        public enum LangDataLocation : uint
        {
            Undefined = 0,
            ToolMemory = 1,
            DriveMemory = 2
        }

        /// <summary>
        /// Type of data compression
        /// </summary>
        public enum Compression : uint
        {
            /// <summary>
            /// No compression
            /// </summary>
            None = 0,
            /// <summary>
            /// Use ZLIB compression
            /// </summary>
            Puff = 1,
            /// <summary>
            /// Use compression of 'original' (UFF 1.7 Kenobi file)
            /// </summary>
            UncompressedFromOriginal = 2
        }

        /// <summary>
        /// Types of non-UFF data, types 1-9 reserved for language resource section types
        /// </summary>
        public enum DataType : uint
        {
            Undefined = 0,
            LanguageResource = 1,
            PanelConfig = 2
        }


    }
}
