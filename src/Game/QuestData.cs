/*
 * Pairs a quest type with its icon sprite, both set in the inspector and exposed read-only.
 */
using System;
using UnityEngine;

namespace Game {
    [Serializable]
    public class QuestData {
        [SerializeField]
        private QuestType m_Type;
        [SerializeField]
        private Sprite m_IconSprite;

        public QuestType Type {
            get {
                return this.m_Type;
            }
        }
        public Sprite IconSprite {
            get {
                return this.m_IconSprite;
            }
        }
    }
}
