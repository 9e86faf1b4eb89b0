namespace VelraTro.Security.Upstream.ELDEVEL
{
    /// <summary>
    /// The provider's id of the algorithm behind an AI alarm, sent as a number.
    /// </summary>
    public enum AlgorithmId
    {
        HardHat = 1,
        ReflectiveVest = 2,
        AreaIntrusion = 3,
        CrossBorderInvasion = 4,
        Fire = 5,
        Smoke = 6
    }
}
