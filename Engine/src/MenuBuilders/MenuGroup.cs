/*
 * Immutable pair of a caption and a command type. DefaultMenuBuilder uses it to choose which
 * commands go into one menu section, and a null or empty caption places them directly in the menu
 * rather than under a submenu.
 */
using Core.Commands;

namespace Engine.MenuBuilders
{
    public class MenuGroup
    {
        private readonly string text;
        private readonly CommandType commandType;

        public MenuGroup(string text, CommandType commandType)
        {
            this.text = text;
            this.commandType = commandType;
        }

        public string Text
        {
            get { return text; }
        }

        public CommandType CommandType
        {
            get
            {
                return commandType;
            }
        }

        public override string ToString()
        {
            return commandType.ToString();
        }
    }
}
