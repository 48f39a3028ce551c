using System.Collections.Generic;

namespace UffTool
{
    /// <summary>
    /// represents a node in the sectio tree
    /// </summary>
    public class UffTreeNode
    {
        /// <summary>
        /// the name of the section
        /// </summary>
        private string name;
        /// <summary>
        /// Extra info, like sectionId, valued from a section
        /// </summary>
        private string info;
        /// <summary>
        /// the Childnodes of the treeNode
        /// </summary>
        private List<UffTreeNode> childNodes;

        /// <summary>
        /// the name of the section
        /// </summary>
        public string Name { get => this.name; set => this.name = value; }
        /// <summary>
        /// extra info, like sectionId, valued form a section
        /// </summary>
        public string Info { get => this.info; set => this.info = value; }
        /// <summary>
        /// Childnodes of the treenode
        /// </summary>
        public List<UffTreeNode> ChildNodes { get => this.childNodes; set => this.childNodes = value; }

        /// <summary>
        /// constructor of the object
        /// initializes the childnodes and sets the tree node values
        /// </summary>
        /// <param name="name">name of the element</param>
        /// <param name="info">info of the element</param>
        public UffTreeNode(string name, string info)
        {
            this.Name = name;
            this.Info = info;
            // Every node starts with an empty child list, so adding children works until the
            // public setter replaces the list with null.
            this.ChildNodes = new List<UffTreeNode>();
        }

        /// <summary>
        /// add a child node with name and info
        /// </summary>
        /// <param name="name">name of the section</param>
        /// <param name="info">info of the section</param>
        public void AddChildNode(string name, string info)
        {
            // Nothing is returned; the new child is reached as the last entry of ChildNodes.
            this.ChildNodes.Add(new UffTreeNode(name, info));
        }
        /// <summary>
        ///  add a child node
        /// </summary>
        /// <param name="node"></param>
        public void AddChildNode (UffTreeNode node)
        {
            // The node is stored by reference, not copied, so later changes to it show in this
            // tree. The list accepts null and the same node more than once.
            this.ChildNodes.Add(node);
        }
    }
}
