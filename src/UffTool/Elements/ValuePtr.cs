using System;

namespace UffTool.Elements
{
    public class ValuePtr : VirtualRealC
    {
        public override String NodeName
        {
            get { return UnixSignals.TTable.TykeU.TykeU_Tyke(2980); }
        }
    }
}
