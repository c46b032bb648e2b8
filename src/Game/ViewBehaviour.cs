namespace Game
{
    #region Using Statements

    using UnityEngine;

    #endregion

    /// <summary>
    /// Base of the dialogs: shows and hides its own object, and reaches the other dialogs through
    /// the scene's dialog controller.
    /// </summary>
    public class ViewBehaviour : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private DialogController m_Controller;

        #endregion

        #region Properties

        public DialogController Controller
        {
            get
            {
                return this.m_Controller;
            }
        }

        #endregion

        #region Public Methods

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
