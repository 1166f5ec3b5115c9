/*
 * Sets width and height, through the ref arguments, to the scan area of the chosen paper size;
 * every branch assigns both, so the caller's earlier values are always overwritten.
 */
namespace VOP
{
    public static partial class common
    {
        /// <summary>
        /// Scan area of a paper size in 1/1000 inch.
        /// </summary>
        public static void GetPaperSize(EnumPaperSizeScan paperSize, ref int width, ref int height)
        {
            switch (paperSize)
            {
                // A5 is 148 x 210 mm: 148 / 25.4 = 5.827 in, stored as 5827.
                case EnumPaperSizeScan._A5:
                    width = 5827;
                    height = 8268;
                    break;
                case EnumPaperSizeScan._B5:
                    width = 7165;
                    height = 10118;
                    break;
                case EnumPaperSizeScan._Letter:
                    width = 8500;
                    height = 11000;
                    break;
                // Any value not listed above gets 210 x 297 mm, that is 8.268 x 11.693 in.
                default:
                    width = 8268;
                    height = 11693;
                    break;
            }
        }
    }
}
