/*
 * Abstract base for programming commands that shows the reload icon and reports through
 * IsNeedStartStop that it needs start and stop handling.
 */
using Core.Commands;
namespace Engine.Commands
{
    public abstract class BaseProgramm : BaseProgrammCommand
    {   
        protected BaseProgramm()
        {
        }

        protected BaseProgramm(string key)
            : base(key)
        {
        }

        public override string GetIconKey()
        {
            return "reload.ico";
        }
        public override bool IsNeedStartStop()
        {
            return true;
        }
    }
}
