/// <summary>
/// 兑换码校验。有效兑换码的规则不在游戏里（兑换码相当于密钥），所以本地不认任何兑换码，也不生成兑换码。
/// </summary>
public static class ExchangeCodeTool
{
    public static bool CheckExchangeCode(string code)
    {
        return false;
    }

    /// <summary>
    /// 玩家是否已经用过这个兑换码。
    /// </summary>
    public static bool CheckPlayerHasGetOneTypeCode(string code)
    {
        // Compares the code exactly as given, with no trimming or case folding, against
        // PlayerData.Instance.ExchangeCodeList.
        return PlayerData.Instance.ExchangeCodeList.Contains(code);
    }
}
