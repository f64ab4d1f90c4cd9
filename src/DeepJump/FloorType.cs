namespace DeepJump
{
    /// <summary>
    /// The floor family, A to F as in Level_Controller's floor prefabs. Effect_Controller uses the
    /// value as the index of its tile blower prefabs, so the order must match that array.
    /// </summary>
    public enum FloorType
    {
        A,
        B,
        C,
        D,
        E,
        F
    }
}
