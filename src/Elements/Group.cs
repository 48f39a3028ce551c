using System;
using System.Collections;
using System.IO;
using System.Text;

namespace UffTool.Elements
{
    //Use as main header element for each group section
    public class Group : ElemHeader
    {
        //special properties
        ushort parAmount;
        ushort index;
        ushort firstParam;

        //---------Flags---------
        protected uint flags;
        //-----------------------

        protected string MyInfo;

        public ushort ParAmount { get { return parAmount; } set { parAmount = value; } }
        public ushort Index { get { return index; } set { index = value; } }
        public ushort FirstParam { get { return firstParam; } set { firstParam = value; } }

        //---------Flags---------
        BitArray _flags;
        public BitArray Flags { get { return _flags; } set { _flags = value; } }
        //-----------------------

        public Group()
        {
            SetType(UffSections.eElementType.Group);
        }

        /// <summary>
        /// AllocData(0) because a group has no variable-length part, only its four fixed words.
        /// </summary>
        public Group(ushort parAmount, ushort groupIndex, ushort firstPar, uint flags) : this()
        {
            ParAmount = parAmount;
            Index = groupIndex;
            FirstParam = firstPar;
            this.flags = flags;
            // Raw flags are kept for FillData. The BitArray view follows machine byte order
            // through BitConverter.
            Flags = new BitArray(BitConverter.GetBytes(flags));
            AllocData(0);
            FillData();
        }

        public override void DeSerialize(BinaryReader r)
        {
            //---------Flags---------
            byte[] bytesFlags;

            //Read default 16 bits
            ParAmount = r.ReadUInt16();                         //Par Amount, how many parameters in a group
            Index = r.ReadUInt16();                             //Index, used to reference certain groups
            FirstParam = r.ReadUInt16();                        //First Param, the first parameter in the group
            r.ReadUInt16();                                     //empty bytes

            //Flags
            flags = r.ReadUInt32();

            bytesFlags = BitConverter.GetBytes(flags);
            Flags = new BitArray(bytesFlags);

            // Size must already cover the four fixed words, which is 8 halfwords.
            Data = new uint[Size / 2];
            FillData();
        }

        /// <summary>
        /// Return the Node
        /// </summary>
        public override string NodeName
        {
            get
            {
                return "Group - [" + Index.ToString() + "]";
            }
        }

        /// <summary>
        /// Return additional node info
        /// </summary>
        public override string NodeInfo
        {
            get
            {
                return MyInfo;
            }
        }
        //**********SERIALIZE**********
        /// <summary>
        /// Fill data for serializing
        /// </summary>
        public void FillData()
        {
            int i = 0;
            uint tmpVals = 0;

            //Size 4 bytes
            tmpVals = (uint)Type;

            //Size and type
            tmpVals |= (((uint)Size) << 16);

            Data[i++] = tmpVals;
            //PropA and Index
            tmpVals = ParAmount;
            // ParAmount goes in the low half and Index in the high half of word 1, matching the
            // read order.
            tmpVals |= (((uint)Index) << 16);

            Data[i++] = tmpVals;
            //Prop B and C
            tmpVals = FirstParam;
            // The high half of word 2 stays zero, matching the empty halfword skipped on reading.
            Data[i++] = tmpVals;

            //Flags
            Data[i] = flags;

            MyInfo = GetGroupInfo();
        }

        protected string GetGroupInfo()
        {
            string outstr = "";

            outstr = Environment.NewLine +
                     "ShapeFuncs: " + ParAmount + Environment.NewLine +
                     "FirstParam: " + FirstParam + Environment.NewLine +
                     "Flags: " + GetFlags();

            return outstr;
        }


        private string GetFlags()
        {
            // Zero shows as "None", and any other value as eight hex digits; for example, 17 gives
            // 0x00000011.
            if (flags != 0)
                return "0x" + flags.ToString("X8");
            else
                return "None";
        }
    }
}
