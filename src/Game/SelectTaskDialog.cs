/*
 * Enables the buttons for quest types in the available list and sends the picked type back to the
 * quest builder.
 */
namespace Game
{
	#region Using Statements

	using System.Collections.Generic;
	using UnityEngine;
    using UnityEngine.UI;

	#endregion

	public class SelectTaskDialog : ViewBehaviour 
    {
        [SerializeField]
        private QuestType[] m_Types;

        [SerializeField]
        private Button[] m_QuestButtons;

        public void Show(List<QuestType> availableQuestTypes)
		{
            // m_Types and m_QuestButtons are paired by index, and the loop runs over m_Types.
            for (int i = 0; i < m_Types.Length; i++)
            {
                m_QuestButtons[i].interactable = availableQuestTypes.Contains(m_Types[i]);
            }
            Show();
		}

		public void OnTaskSelected(int index)
		{
            Controller.BuildQuest.QuestType = m_Types[index];
            Hide();
		}
	}
}
