namespace VOP.Cloud
{
    /// <summary>
    /// Which agreements AgreementUpdateWindow links to: the general ones (Disclaimer) or the
    /// cloud-print ones.
    /// </summary>
    public enum PrivacyType
    {
        Disclaimer,
        CloudPrint
    }
}
