using System.ComponentModel;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// Where the wind blows from; each member's [Description] is the text the providers send.
    /// </summary>
    public enum WindDirection
    {
        [Description("北")]
        North = 0,

        [Description("东北")]
        NorthEast = 1,

        [Description("东")]
        East = 2,

        [Description("东南")]
        SouthEast = 3,

        [Description("南")]
        South = 4,

        [Description("西南")]
        SouthWest = 5,

        [Description("西")]
        West = 6,

        [Description("西北")]
        NorthWest = 7
    }
}
