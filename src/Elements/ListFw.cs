/*
 * Defines a CScaleFw element tagged with the ListFw element type, whose node name shows its
 * Targets count.
 */
using UffTool.UffSections;

namespace UffTool.Elements
{
    public class ListFw : CScaleFw
    {
        public ListFw() : base(UffSections.eElementType.ListFw)
        {
        }
        /// <summary>
        /// Hands the target count and indices to the base with the ListFw type.
        /// </summary>
        public ListFw(ushort targets, ushort srcParIdx, ushort[] tgtParIdx)
            : base(targets, srcParIdx, tgtParIdx, UffSections.eElementType.ListFw)
        {
        }
        public override string NodeName
        {
            get
            {
                return "Listfw " + Targets;
            }
        }
    }
}
