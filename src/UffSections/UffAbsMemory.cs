/*
 * Models an absolute-memory section: a header of three 32-bit values (target, start address, and a
 * size counted in 16-bit words), followed by 16-bit data padded to whole 32-bit words. Target
 * packs a memory domain into its low 16 bits and an increment into its high 16 bits. DeSerialize
 * reads the header and data from the stream. Both DeSerialize and Serialize then rebuild
 * ClientData as a flat uint array before calling the base implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace UffTool.UffSections
{
    public partial class UffAbsMemory : UFFBase
    {
        #region Members
        public enum eAbsMemDomain : int
        {
            ABS_ABSOLUTE_RAM = 0,
            ABS_ABSOLUTE_FLASH = 1,
            ABS_APPL_FB_LIST = 2,
            ABS_ABSOLUTE_LIST = 3,
            ABS_APPL_PWR_LIST = 4,
        }

        private uint target;
        private uint startAddress;
        private uint dataSizeU16;
        private List<ushort> data;
        #endregion

        #region Properties
        public uint Target
        {
            get
            {
                return target;
            }
            set
            {
                this.target = value;
            }
        }

        public uint StartAddress
        {
            get
            {
                return startAddress;
            }
            set
            {
                this.startAddress = value;
            }
        }

        public uint DataSizeU16
        {
            get
            {
                return dataSizeU16;
            }
            set
            {
                this.dataSizeU16 = value;
            }
        }

        public List<ushort> Data
        {
            get
            {
                return data;
            }
            set
            {
                this.data = value;
            }
        }

        public ushort DataIncrement
        {
            get
            {
                // High half of Target, e.g. Target 0x00030001 gives 3.
                return (ushort)(this.Target >> 16);
            }
        }

        public eAbsMemDomain AbsMemDomain
        {
            get
            {
                // Low half of Target cast to the enum, e.g. 0x00030001 gives ABS_ABSOLUTE_FLASH; a
                // value outside 0 to 4 yields an unnamed enum value instead of an error.
                return (eAbsMemDomain)((this.Target & 65535));
            }
        }

        public override string NodeName
        {
            get
            {
                return this.sectionType.ToString();
            }
        }

        public override string NodeInfo
        {
            get
            {
                return string.Format("ABS-Memory Segment Header: Target: 0x{0:X8}/ Start Address: 0x{1:X8}/ Size: 0x{2:X8}", this.Target, this.StartAddress, this.DataSizeU16);
            }
        }
        #endregion

        #region Constructor
        public UffAbsMemory()
        {
            this.sectionType = eUFFSectionType.UFFSEC_ABS_MEMORY;
            // Data is allocated here so that the four-argument constructor and DeSerialize can
            // append to it.
            this.Data = new List<ushort>();
        }

        public UffAbsMemory(uint target, uint startAddress, uint dataSizeU16, List<ushort> data)
            : this()
        {
            this.Target = target;
            this.StartAddress = startAddress;
            this.DataSizeU16 = dataSizeU16;
            // Appends the items of data; DataSizeU16 is taken as given and not compared with
            // data.Count.
            this.Data.AddRange(data);
        }
        #endregion

        #region Public Methods

        public override void Serialize(BinaryWriter writer)
        {
            // Rebuilds ClientData from the current properties, so changes made after construction
            // or deserialization are what get written.
            BuildClientData();
            base.Serialize(writer);
        }

        public override void DeSerialize(System.IO.BinaryReader reader)
        {
            this.Target = reader.ReadUInt32();
            this.StartAddress = reader.ReadUInt32();
            this.DataSizeU16 = reader.ReadUInt32();

            // ReadUInt16 throws EndOfStreamException if the stream ends before DataSizeU16 words
            // are read.
            for (int i = 0; i < this.DataSizeU16; i++)
            {
                this.Data.Add(reader.ReadUInt16());
            }

            //  Data is stored in whole 32-bit words
            if (this.Data.Count % 2 != 0)
            {
                // With an odd count such as 3, one padding word is read and kept in Data, so
                // Data.Count becomes 4 while DataSizeU16 stays 3.
                this.Data.Add(reader.ReadUInt16());
            }

            // Data already includes any padding word here, so BuildClientData appends no extra
            // zero.
            BuildClientData();
            base.DeSerialize(reader);
        }
        #endregion

        #region Private Methods
        private void BuildClientData()
        {
            // The header values come first in ClientData, in the same order they are read from the
            // stream.
            List<uint> clientData = new List<uint>();
            clientData.Add(Target);
            clientData.Add(StartAddress);
            clientData.Add(DataSizeU16);

            using (MemoryStream memory = new MemoryStream())
            {
                using (BinaryWriter memoryWriter = new BinaryWriter(memory))
                {
                    for (int i = 0; i < Data.Count; i++)
                    {
                        // BinaryWriter writes little-endian, so consecutive words 0x1111 and
                        // 0x2222 are read back below as the uint 0x22221111.
                        memoryWriter.Write(Data[i]);
                    }
                    //  Data is stored in whole 32-bit words
                    if (Data.Count % 2 != 0)
                    {
                        memoryWriter.Write((ushort)0);
                    }
                    // Rewinds the stream so the reader starts at the first written word; after
                    // padding, the length is always a multiple of 4.
                    memory.Position = 0;
                    using (BinaryReader memoryReader = new BinaryReader(memory))
                    {
                        while (memory.Position < memory.Length)
                        {
                            clientData.Add(memoryReader.ReadUInt32());
                        }
                    }
                }
            }
            this.ClientData = clientData.ToArray();
        }
        #endregion
    }
}
