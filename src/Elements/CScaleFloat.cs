/*
 * Holds one scaling element: a display type/unit code, four 32-bit multiplier words and a list of
 * 16-bit parameter indices. Either the value constructor or DeSerialize sets the properties, and
 * then FillData packs them into the inherited Data word array and caches a text summary through
 * BuildNodeInfo. The packed layout is a type/size word, the unit word, the four multipliers, the
 * parameter count, and then the indices two per word. NodeName and NodeInfo expose the result for
 * display.
 */
namespace UffTool.Elements
{
    //Scaling Object - Physical to Function - Floating Point --->
    public class CScaleFloat : ElemHeader
    {
        /// <summary>
        /// Only BuildNodeInfo sets this, at the end of FillData, so changing properties afterwards
        /// leaves the text as it was until FillData runs again.
        /// </summary>
        private string                 FNodeInfo;

        private ushort          FDispTypeUnit;

        private uint     FInt2ExtMul32;
        private uint     FExt2IntMult32;
        private uint     FInt2ExtMul16;
        private uint     FExt2IntMul16;

        private ushort      FParAmount;

        private ushort[]    FParIdx;

        //------------------------------------------
        public CScaleFloat()
        {
            SetType(UffSections.eElementType.CScaleFloat);
        }

        public CScaleFloat(ushort dispTypeUnit, uint int2ExtMul32, uint ext2IntMul32, uint int2ExtMul16, uint ext2IntMul16,
            ushort parAmount, ushort[] parIdx) : this()
        {
            DispTypeUnit = dispTypeUnit;
            Int2ExtMul32 = int2ExtMul32;
            Ext2IntMul32 = ext2IntMul32;
            Int2ExtMul16 = int2ExtMul16;
            Ext2IntMul16 = ext2IntMul16;
            ParAmount = parAmount;
            ParIdx = parIdx;
            // Data has to exist before FillData writes to it, and the properties have to be set
            // first because FillData reads them.
            AllocData(parAmount);
            FillData();
        }

        //------------------------------------------
        public ushort DispTypeUnit
        { 
            get {return FDispTypeUnit;}
            set {FDispTypeUnit = value;}
        }

        public uint Int2ExtMul32
        { 
            get {return FInt2ExtMul32;}
            set {FInt2ExtMul32 = value;}
        }

        public uint Ext2IntMul32
        { 
            get {return FExt2IntMult32;}
            set {FExt2IntMult32 = value;}
        }

        public uint Int2ExtMul16
        { 
            get {return FInt2ExtMul16;}
            set {FInt2ExtMul16 = value;}
        }

        public uint Ext2IntMul16
        { 
            get {return FExt2IntMul16;}
            set {FExt2IntMul16 = value;}
        }

        public ushort ParAmount
        { 
            get {return FParAmount;}
            set {FParAmount = value;}
        }

        public ushort[] ParIdx
        { 
            get {return FParIdx;}
            set {FParIdx = value;}
        }
        //------------------------------------------
        protected void FillData()
        {
            int i, j;
            uint u;

            i = 0;

            // The low half carries the element type and the high half carries Size from the
            // header.
            u = (uint)this.Type;
            //---- Works in little-endian arch
            u |=  (uint)Size << 16;
            //----

            Data[i++] = u;

            u = 0;
            // The unit code sits in the upper 16 bits and the lower half stays zero.
            u |=  (uint)DispTypeUnit << 16;

            Data[i++] = u;

            Data[i++] = Int2ExtMul32;
            Data[i++] = Ext2IntMul32;
            Data[i++] = Int2ExtMul16;
            Data[i++] = Ext2IntMul16;

            u = ParAmount;

            Data[i++] = u;

            // Indices are packed two per uint with the first one in the low half, so indices 5 and
            // 7 become 0x00070005.
            ushort[] par = Make16BitTblEven (ParIdx);

            j = 0;
            for (int ix=0; ix<par.Length/2; ix++)
            {
                uint pair = par[j++];
                pair |= (uint)par[j++] << 16;
                Data[i++] = pair;
            }

            BuildNodeInfo();
        }
        //------------------------------------------
        public override void  DeSerialize(System.IO.BinaryReader r)
        {
            int i;

            // The stream follows Data from word 1 onward in little-endian halves, so this skipped
            // value is the low half of word 1, which FillData writes as zero.
            _ = r.ReadUInt16();

            DispTypeUnit  =  r.ReadUInt16();

            Int2ExtMul32 = r.ReadUInt32();
            Ext2IntMul32 = r.ReadUInt32();

            Int2ExtMul16 = r.ReadUInt32();
            Ext2IntMul16 = r.ReadUInt32();

            ParAmount = r.ReadUInt16();

            // Skips the upper half of the count word, which FillData also leaves zero.
            _ = r.ReadUInt16();
            //
            ParIdx = new ushort[ParAmount];

            for (i=0; i<ParAmount; i++)
            {
                ParIdx [i] = r.ReadUInt16();
            }
            //

            //--- we need even table size
            if  (ParAmount % 2 == 1)
            {
                _ = r.ReadUInt16();
                Size++;
            }

            Size += ParAmount;

            //======== ready to allocate memory
            Data = new uint[ Size /2 ];

            // Data is rebuilt from the properties just read, not copied from the raw stream bytes.
            FillData();
        }
        //------------------------------------------
        private void BuildNodeInfo()
        {
            FNodeInfo = " DispTypeUnit = " +  DispTypeUnit +
                System.Environment.NewLine + "Int2ExtMul32 = " +        Int2ExtMul32 +
                System.Environment.NewLine + "Ext2IntMul32 = " +        Ext2IntMul32 +
                System.Environment.NewLine + "Int2ExtMul16 = " +        Int2ExtMul16 +
                System.Environment.NewLine + "Ext2IntMul16 = " +        Ext2IntMul16;

            if (ParAmount > 0)
            {
                FNodeInfo = FNodeInfo + System.Environment.NewLine + "Parameters =";

                // The loop walks the array itself, so the array's length, not ParAmount, decides
                // how many lines are listed.
                foreach (ushort idx in ParIdx)
                {
                    FNodeInfo = FNodeInfo + System.Environment.NewLine +
                        " [" +
                        ElemHeader.GetGroup(idx) + ".0x" +
                        ElemHeader.GetParIndex(idx) +
                        "]";
                }
            }
        }

        //------------------------------------------
        public override string NodeName
        { 
            // The count shown here comes from ParAmount, not from the length of ParIdx.
            get{return "Scaling Object - Physical to Function - Floating Point (Parameters: " + ParAmount + ")";}
        }
        //------------------------------------------
        public override string NodeInfo
        { 
            get {return FNodeInfo;}
        }
    }
}
