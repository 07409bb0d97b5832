// Stand-in for the TalkingData game analytics SDK (TalkingDataGA, TDGAAccount): each call is logged and
// nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public enum AccountType
{
    ANONYMOUS,
    REGISTERED,
}

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId)
    {
        Debug.Log("TalkingDataGA.OnStart " + appId + " " + channelId);
    }

    public static void OnEnd()
    {
        Debug.Log("TalkingDataGA.OnEnd");
    }

    /// <summary>
    /// The parameters dictionary is ignored in this stub; only the action id reaches the log.
    /// </summary>
    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        Debug.Log("TalkingDataGA.OnEvent " + actionId);
    }
}

public class TDGAAccount
{
    string accountId;

    TDGAAccount(string accountId)
    {
        this.accountId = accountId;
    }

    public static TDGAAccount SetAccount(string accountId)
    {
        Debug.Log("TDGAAccount.SetAccount " + accountId);
        return new TDGAAccount(accountId);
    }

    public void SetAccountType(AccountType type)
    {
        Debug.Log("TDGAAccount.SetAccountType " + accountId + " " + type);
    }

    public void SetAccountName(string accountName)
    {
        Debug.Log("TDGAAccount.SetAccountName " + accountId + " " + accountName);
    }
}
