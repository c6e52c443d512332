namespace DataType
{
    /// <summary>
    /// Character colours, as indices into DrawSlave.getTeamColor: 0-17 in three bands of six,
    /// 19 grey.
    /// </summary>
    public enum eColor
    {
        Brown = 1,
        Purple = 2,
        Green = 3,
        Orange = 5,
        Blue = 6,
        Red = 7,
        Lime = 9,
        Yellow = 11,
        Pink = 14,
        LightGreen = 15,
        LightBlue = 16,
        Gold = 17,
        Silver = 19
    }
}
