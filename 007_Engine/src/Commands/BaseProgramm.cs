using Core.Commands;
namespace Engine.Commands
{
    public abstract class BaseProgramm : BaseProgrammCommand
    {   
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
