using Eureka.Common.UtilFunctions;


namespace UffTool.UffSections
{
  public class UffBreakSection : UFFBase
  {
   public override string NodeName
   {
     get
     {
       return sectionType.ToString();
     }
   }
    public override string NodeInfo
        {
            get
            {
                return "";
            }
        }

    public override UffTreeNode GetNode()
        {
            UffTreeNode node = new UffTreeNode
                (NodeName,"");
            return node;
        }
  }
}
