namespace UffTool.Elements
{
    /// <summary>
    /// Address to a hex value, e g choose between functions
    /// </summary>
    public class BitPtr : VirtualRealC
    {
        /// <summary>
        /// Port Name.
        /// </summary>
        public override string NodeName
        {
            get
            {
                return ($"BitPtr");
            }
        }
    }
}
