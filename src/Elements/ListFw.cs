using UffTool.UffSections;

namespace UffTool.Elements
{
    public class ListFw : CScaleFw
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ListFw() : base(UffSections.eElementType.ListFw)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ListFw(ushort targets, ushort srcParIdx, ushort[] tgtParIdx)
            : base(targets, srcParIdx, tgtParIdx, UffSections.eElementType.ListFw)
        {
        }
        public override string NodeName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return "Listfw " + Targets + "";
            }
        }
    }
}
