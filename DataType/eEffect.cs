namespace DataType
{
    /// <summary>
    /// Attack specials that Info ranks by power (exercise skills 3-5).
    /// </summary>
    public enum eEffect
    {
        Poison = 3,
        Stun = 4,
        Silence = 5
    }
}
