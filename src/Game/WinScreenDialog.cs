namespace Game
{
    #region Using Statements

    using UnityEngine;
    #endregion

    /// <summary>
    /// Dialog which shows "win" information/stats to the user.
    /// </summary>
    public class WinScreenDialog : ViewBehaviour
    {
    }
}
