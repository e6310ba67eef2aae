/*
 * Memory or data target kinds for a data map; Template is the zero default.
 */
namespace Core.Programmers
{
    public enum DataMapType { Template, IntRAM, IntROM, ExtRAM, ExtROM, MemSet, NoSet, RfIntRAM, RfIntROM, MainMcu,
        FfROM, Flash, Command, Adapter, PldmSpi, PldSlot0, PldSlot1, PldSlot2, PldSlot3, Bshes9, ByteData, _byte, _word}
}
