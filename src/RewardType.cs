/// <summary>
/// What a daily reward day gives: coins or a skin.
/// </summary>
public enum RewardType
{
    coin,
    skin
}
