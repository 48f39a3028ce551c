/*
 * Ready and Reset are header-only elements, each holding a single Data word that packs its type
 * and size, and each shows an empty info string.
 */
using System;

namespace UffTool.Elements
{
    public class ReadyElem : ElemHeader
    {
        public ReadyElem()
        {
            SetType(UffSections.eElementType.Ready);
            // This follows SetType because the word takes Type in the low 16 bits and Size in the
            // high 16.
            Data = new UInt32[] { (UInt32)Type | (UInt32)Size << 16 };
        }

        private UInt32[] _data;
        public UInt32[] Data
        {
            get { return _data; }
            private set { _data = value; }
        }

        public override String NodeName
        {
            get { return GetText(2952); }
        }

        public override String NodeInfo
        {
            get 
            {
                return "";
            }
        }
    }

    public class ResetElem : ElemHeader
    {
        public ResetElem()
        {
            SetType(UffSections.eElementType.Reset);
            // This builds the same single header word as ReadyElem, again only after the type is
            // set.
            Data = new UInt32[] { (UInt32)Type | (UInt32)Size << 16 };
        }

        private UInt32[] _data;
        public UInt32[] Data
        {
            get { return _data; }
            private set { _data = value; }
        }

        public override String NodeName
        {
            get { return GetText(2966); }
        }

        public override String NodeInfo
        {
            get
            {
                return "";
            }
        }
    }

}
