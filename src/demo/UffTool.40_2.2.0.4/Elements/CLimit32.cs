namespace UffTool.Elements
{
    public class CLimit32 : CLimitFloat
    {
        //----------------------------------------------------------------
        public override string NodeName { get { return "CLimit32 (" + ParAmount + ")"; } }
    }
}
