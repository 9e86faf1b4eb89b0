namespace VelraTro.Security.Model
{
    /// <summary>
    /// What an AI camera alarm is about.
    /// </summary>
    public enum AIType
    {
        HardHat = 1,
        ReflectiveVest = 2,
        AreaIntrusion = 3,
        CrossBorderInvasion = 4,
        Fire = 5,
        Smoke = 6
    }
}
