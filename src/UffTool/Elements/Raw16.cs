using System;

namespace UffTool.Elements
{
    public class Raw16 : Raw32
    {
        public override String NodeName
        {
            get { return UnixSignals.TTable.TykeU.TykeU_Tyke(2938); }
        }
    }
}
