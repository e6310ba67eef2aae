using Core.Devices;
using Core.Devices.Commands.Programmer;

namespace Core.Programmers
{
    public interface IRowDescription
    {
        string GetDescription();
        void SetDescription(string descr);
    }
}
