namespace Game
{
    #region Using Statements

    using UnityEngine;

    #endregion

    /// <summary>
    /// Dialog which shows detailed information about a just-completed quest.
    /// </summary>
    public class QuestCompleteDialog : ViewBehaviour
    {
    }
}
