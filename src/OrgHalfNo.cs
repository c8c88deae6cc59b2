namespace Ixvetra
{
    /// <summary>
    /// The role that an OrgHalf leaves empty.
    /// </summary>
    public enum OrgHalfNo
    {
        NoActor,
        NoIngress,
        NoResistor
    }
}
