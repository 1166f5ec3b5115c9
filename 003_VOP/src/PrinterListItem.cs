namespace VOP
{
    /// <summary>
    /// One installed printer of the home page's list.
    /// </summary>
    public class PrinterListItem
    {
        public PrinterListItem(string name, bool online)
        {
            m_name = name;
            m_online = online;
        }

        public string m_name;
        public bool m_online;
    }
}
