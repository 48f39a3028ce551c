/*
 * Declares the 32-bit limit element, which only sets its type tag and node label and uses the
 * packing and reading it inherits from CLimitFloat.
 */
namespace UffTool.Elements
{
    public class CLimit32 : CLimitFloat
    {
        public CLimit32()
        {
            SetType(UffSections.eElementType.CLimit32);
        }

        public CLimit32(ushort parAmount, uint min, uint max, ushort[] parIdx)
            : base(UffSections.eElementType.CLimit32, parAmount, min, max, parIdx)
        {
            FillData();
        }

        //----------------------------------------------------------------
        public override string NodeName { get { return "CLimit32 (" + ParAmount + ")"; } }
    }
}
