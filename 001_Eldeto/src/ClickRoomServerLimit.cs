using Eldeto.Common;

public partial class ClickRoom
{
    /// <summary>
    /// Puts the money limits the hall sent (score limit list) into scoreHashtable, keyed by the
    /// room's server id as the room list writes it.
    /// </summary>
    private static void setServerLimit()
    {
        scoreHashtable.Clear();
        foreach (ST_GameScoreLimit limit in HallLogic.score_limit_list)
        {
            scoreHashtable[limit.wServerID.ToString()] = limit;
        }
    }
}
