namespace OctogenarianVIP
{
    /// <summary>
    /// What the granny is doing, as the HUD tells it.
    /// </summary>
    enum GrannyStatus
    {
        IDLE,
        FOLLOW,
        LOST,
        DEAD,
    }
}
