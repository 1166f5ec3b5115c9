namespace VOP
{
    /// <summary>
    /// Address mode as the printer reports it: 3 is DHCP and 4 a static address.
    /// </summary>
    public enum enum_addr_mode : byte
    {
        DHCP = 3,
        Manual = 4,
    }

    /// <summary>
    /// Last IPv4 settings read from or applied to the printer, one byte per octet.
    /// </summary>
    public class TCPIPSetting
    {
        public byte m_mode_ipversion = 0;
        public byte m_mode_ipaddress = 3;

        public byte m_ip0 = 0;
        public byte m_ip1 = 0;
        public byte m_ip2 = 0;
        public byte m_ip3 = 0;

        public byte m_mask0 = 0;
        public byte m_mask1 = 0;
        public byte m_mask2 = 0;
        public byte m_mask3 = 0;

        public byte m_gate0 = 0;
        public byte m_gate1 = 0;
        public byte m_gate2 = 0;
        public byte m_gate3 = 0;
    }
}
