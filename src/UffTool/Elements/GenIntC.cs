using System.Runtime.CompilerServices;
namespace UffTool.Elements {
    /// <summary>
    /// Class to represent the 2420 datataset documententation
    /// </summary>
    public class GenIntC : VirtualRealC {
        /// <summary>
        /// Gets the node name clear text
        /// </summary>
        public override string NodeName {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return "GenInt"; }
        }

    }
}
