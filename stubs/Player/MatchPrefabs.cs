// Stand-in for the match prefabs, which are not in the project: the parts that are more than one script on a
// root (the match group's two room buttons).
using System.Collections.Generic;
using UnityEngine;

public static class MatchPrefabs
{
    /// <summary>"Prefabs/UI/Match/MatchGroup": the timed (4) and the knock-out (16) match buttons under the group.</summary>
    public static void MatchGroup(GameObject group)
    {
        Scenes.Add(Scenes.Child(group, "TimedMatch", null), "MatchRoomItemManager", new Dictionary<string, object> { { "serverType", 4 } });
        Scenes.Add(Scenes.Child(group, "KnockoutMatch", null), "MatchRoomItemManager", new Dictionary<string, object> { { "serverType", 16 } });
    }
}
