using System;

namespace UffTool.Elements
{
    public class ReadyElem : ElemHeader
    {
        private UInt32[] _data;
        public UInt32[] Data
        {
            get { return _data; }
            private set { _data = value; }
        }

        public override String NodeName
        {
            get { return UnixSignals.TTable.TykeU.TykeU_Tyke(2952); }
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
        private UInt32[] _data;
        public UInt32[] Data
        {
            get { return _data; }
            private set { _data = value; }
        }

        public override String NodeName
        {
            get { return UnixSignals.TTable.TykeU.TykeU_Tyke(2966); }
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
