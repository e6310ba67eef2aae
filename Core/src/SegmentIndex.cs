namespace Core
{
    /// <summary>Номера сегментов системы</summary>
    public static class SegmentIndex
    {
        /// <summary>Первый сегмент (сегменты нумеруются с 1)</summary>
        public const int First = 1;
    }
}
