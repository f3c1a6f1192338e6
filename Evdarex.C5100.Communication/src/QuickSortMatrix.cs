namespace Evdarex.C5100.Communication
{
    /// <summary>
    /// Being a struct, a copy shares the Matrix and Vector arrays with its source, since only the
    /// references are copied.
    /// </summary>
    public struct QuickSortMatrix
    {
        public ushort[,] Matrix;
        public byte[] Vector;
        public ushort OhmTestSP;
        public ushort PulseDepth;
        public ushort PulseTime;
        public ushort RestTime;
        public ushort SocSP;
        public byte Pad;
        public byte CRC8;
    }
}
