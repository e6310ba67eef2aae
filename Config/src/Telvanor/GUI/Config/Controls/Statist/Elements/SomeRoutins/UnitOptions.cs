/*
 * Options for one unit: a group title, an object parameter array and two flags. The two-argument
 * constructor leaves AlwaysShown false, and both constructors set NeedSum to true, so only the
 * property setter can turn it off.
 */
namespace Telvanor.GUI.Config.Controls.Statist.Elements.SomeRoutins
{
    public class UnitOptions
    {
        private string groupTitle;
        private object[] parameters;
        private bool always;
        private bool needSum;

        public string GroupTitle
        {
            get { return groupTitle; }
            set { groupTitle = value; }
        }

        public object[] Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        public bool AlwaysShown
        {
            get { return always; }
            set { always = value; }
        }

        public bool NeedSum
        {
            get { return needSum; }
            set { needSum = value; }
        }

        public UnitOptions(string groupTitle, object[] parameters)
            : this(groupTitle, parameters, false)
        {
        }

        public UnitOptions(string groupTitle, object[] parameters, bool alwaysShown)
        {
            this.groupTitle = groupTitle;
            // The array reference is stored as given, so later changes by the caller show through
            // Parameters.
            this.parameters = parameters;
            always = alwaysShown;
            needSum = true;
        }
    }
}
