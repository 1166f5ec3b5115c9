/*
 * Each value is "ResStr_" followed by the part of the constant's name after "RES_". The constants
 * are sorted by name, not grouped by setting.
 */
namespace VOP
{
    /// <summary>
    /// String resource keys the print settings page looks up (StringResource.en-US.xaml).
    /// </summary>
    public static class consts
    {
        /// <summary>
        /// Paper size keys are this one and the A, B, Executive and Letter entries below. The
        /// numbers in each name are the sheet's dimensions, and an underscore can stand for a
        /// decimal point, as in 7_25.
        /// </summary>
        public const string RES_16K_184_x_260 = "ResStr_16K_184_x_260";
        /// <summary>
        /// Pages-per-sheet keys: 1, 2, 4 or 9 pages on one sheet.
        /// </summary>
        public const string RES_1_in_1 = "ResStr_1_in_1";
        public const string RES_2_in_1 = "ResStr_2_in_1";
        public const string RES_4_in_1 = "ResStr_4_in_1";
        public const string RES_9_in_1 = "ResStr_9_in_1";
        public const string RES_A4_210_297mm_ = "ResStr_A4_210_297mm_";
        public const string RES_A5_148_x_210mm_ = "ResStr_A5_148_x_210mm_";
        public const string RES_A6_105_x_148 = "ResStr_A6_105_x_148";
        public const string RES_B5_182_x_257mm_ = "ResStr_B5_182_x_257mm_";
        public const string RES_B6_128_x_182 = "ResStr_B6_128_x_182";
        public const string RES_Executive_7_25_x_10_5 = "ResStr_Executive_7_25_x_10_5";
        /// <summary>
        /// Print quality key, paired with Normal_600_300 below.
        /// </summary>
        public const string RES_Fine_600_600 = "ResStr_Fine_600_600";
        /// <summary>
        /// Duplex keys: flip on the long or short edge, with One_Side_Print below for single-sided
        /// printing.
        /// </summary>
        public const string RES_Flip_on_long_edge = "ResStr_Flip_on_long_edge";
        public const string RES_Flip_on_short_edge = "ResStr_Flip_on_short_edge";
        /// <summary>
        /// Orientation key, paired with Portrait below.
        /// </summary>
        public const string RES_Landscape = "ResStr_Landscape";
        public const string RES_Letter_8_5_x_11 = "ResStr_Letter_8_5_x_11";
        public const string RES_Normal_600_300 = "ResStr_Normal_600_300";
        public const string RES_One_Side_Print = "ResStr_One_Side_Print";
        /// <summary>
        /// Media type key, together with Recycled_Paper and Thick_Paper below.
        /// </summary>
        public const string RES_Plain_Paper = "ResStr_Plain_Paper";
        public const string RES_Portrait = "ResStr_Portrait";
        public const string RES_Recycled_Paper = "ResStr_Recycled_Paper";
        public const string RES_Thick_Paper = "ResStr_Thick_Paper";
    }
}
