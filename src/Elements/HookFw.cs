/*
 * Reuses the CScaleFw base with the HookFw element type for both constructors, and changes only
 * the node label, which shows the Targets count.
 */
namespace UffTool.Elements
{
    public class HookFw : CScaleFw
    {
        public HookFw() : base(UffSections.eElementType.HookFw)
        {

        }

        public HookFw( ushort targets, ushort srcParIdx, ushort[] tgtParIdx) : base(targets, srcParIdx, tgtParIdx, UffSections.eElementType.HookFw)
        {

        }

        public override string NodeName
        {
            get
            {
                return "HookFw - [" + Targets + "]";
            }
        }
    }
}
