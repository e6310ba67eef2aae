/*
 * Pairs a hex file path with a date string, and declares an updater that compares versions, gives
 * a file name and refreshes its path.
 */
using System;


namespace Engine.Update
{
    public class HexFileInfo
    {
        public String path;
        public String date;
    }

    public interface IFirmwareUpdater
    {
        bool UpdateAvailable(int current, int type, int subtype, out int newVersion);
        String GetFirmwareFileName();
        void UpdatePath();
    }
}
