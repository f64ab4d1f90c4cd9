namespace DeepJump
{
    /// <summary>
    /// Player events with no arguments: a tile landing and death.
    /// </summary>
    public delegate void PlayerDel();
}
