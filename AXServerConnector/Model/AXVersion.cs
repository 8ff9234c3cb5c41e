namespace AXServerConnector.Model
{
    /// <summary>
    /// Version of the AX server a connector talks to. The callers name the same version in more
    /// than one way (by release, by source version "5.0" ... "7.0", or by connector kind); those
    /// names share the value of the version they stand for, so AXConnectorFactory picks the same
    /// connector for each of them.
    /// </summary>
    public enum AXVersion
    {
        None = 0,
        AX2008,
        AX2009,
        AX2012,
        AX2012R2,
        AX2012R3,
        AX7,
        AXFO,
        AXOF,
        AX2012O365,
        Azure365F0,
        CommonDataService,
        D365F0,
        D365F0FP,
        D365F0IL,
        SQLServer,

        // Source version 5.0 (Business Connector)
        V2009 = AX2009,
        Legacy = AX2009,
        // Source version 6.0
        AX2011 = AX2012,
        AX2012R1 = AX2012,
        CU9 = AX2012,
        // Source version 6.2
        Oct2016 = AX2012R2,
        // Source version 6.3
        Nov2017 = AX2012R3,
        // Source version 7.0 (services)
        New = AX7
    }
}
