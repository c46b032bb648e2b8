namespace Game
{
    /// <summary>
    /// Kinds of quest the player can build. None, the default, means no type is chosen yet.
    /// </summary>
    public enum QuestType
    {
        None,
        Explore,
        Slay,
        Collect,
        Deliver
    }
}
