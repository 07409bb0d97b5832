/// <summary>
/// Logging used by the scripts; both levels go to the engine log.
/// </summary>
public static class Log
{
    public static void Debug(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void Warning(object message)
    {
        UnityEngine.Debug.Log(message);
    }
}
