/*
 * Declares a limit forwarding element that reuses the CScaleFw layout, serialisation and info text
 * and differs only in its type tag and its "Lim Targets" node label.
 */
using UffTool.UffSections;


namespace UffTool.Elements
{
    public class CLimitFw : CScaleFw
    {
        public CLimitFw() : base(eElementType.CLimitFw)
        {
        }

        public CLimitFw(ushort targets, ushort srcParIdx, ushort[] tgtParIdx)
            : base(targets, srcParIdx, tgtParIdx, eElementType.CLimitFw)
        {
            
        }
        public override string NodeName { get { return "Lim Targets (" + Targets + ")"; } }
    }
}
