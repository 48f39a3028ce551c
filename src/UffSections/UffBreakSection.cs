

/*
 * Defines a section that carries no payload. Its tree node shows only the section type name, with
 * empty info and no children.
 */
namespace UffTool.UffSections
{
  public class UffBreakSection : UFFBase
  {
   public UffBreakSection()
   {
     sectionType = eUFFSectionType.UFFSEC_BREAK_EXECUTION;
   }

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

    /// <summary>
    /// The node text comes from NodeName and its info is left empty.
    /// </summary>
    public override UffTreeNode GetNode()
        {
            UffTreeNode node = new UffTreeNode
                (NodeName,"");
            return node;
        }
  }
}
