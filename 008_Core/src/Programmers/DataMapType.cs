namespace Core.Programmers
{
    public enum DataMapType { Template, IntRAM, IntROM, ExtRAM, ExtROM, MemSet, NoSet, RfIntRAM, RfIntROM, MainMcu}
}
