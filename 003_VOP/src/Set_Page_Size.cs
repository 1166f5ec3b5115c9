/*
 * Records that pair a paper size code with its width and height, one type for input sizes and one
 * for output sizes.
 */
namespace VOP
{
    public class PaperSizeInputST
    {
        public EnumPaperSizeInput m_papersize_id;
        public double m_width;
        public double m_height;
        public PaperSizeInputST(EnumPaperSizeInput papersize_id, double width, double height)
        {
            m_papersize_id = papersize_id;
            m_width = width;
            m_height = height;
        }
       
    }
    /// <summary>
    /// Same shape as PaperSizeInputST, keyed by the output paper enum.
    /// </summary>
    public class PaperSizeOutputST
    {
        public EnumPaperSizeOutput m_papersize_id;
        public double m_width;
        public double m_height;
        public PaperSizeOutputST(EnumPaperSizeOutput papersize_id, double width, double height)
        {
            m_papersize_id = papersize_id;
            m_width = width;
            m_height = height;
        }
    }   
}
