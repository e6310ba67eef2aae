using Core.Commands;
using Core.Programmers;

namespace Core.Managment
{
    public abstract class BaseStateVector : ContainsDataResult
    {
        public abstract System.Drawing.Color ToColor();
    }
}
