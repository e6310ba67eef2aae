using System.Windows.Forms;

namespace Engine.Controls.Actions
{
    public class NodeToolStripDropDownItem : NodeDropDownItem, IToolStripItem
    {
        #region Fields (1) 

        private string _name;

        #endregion Fields 

        #region Properties (1) 

        public string ToolStripName
        {
            get { return _name; }
            set { _name = value; }
        }

        #endregion Properties 
    }
}
