/*
 * Lazily created singleton that maps entity ids to entities; EntityMessageManager finds telegram
 * receivers through GetEntityFromId.
 */
using System.Collections.Generic;

namespace MyStateMachine
{
    // 实体登记表: 按 ID 查找实体
    public class EntityManager
    {
        private static EntityManager m_self;

        private Dictionary<long, BaseGameEntity> m_entityMap = new Dictionary<long, BaseGameEntity>();

        public static EntityManager Instance()
        {
            if (m_self == null)
            {
                m_self = new EntityManager();
            }
            return m_self;
        }

        public void RegisterEntity(BaseGameEntity entity)
        {
            // SetId must already have been called; a later registration with the same id replaces
            // the earlier entity.
            m_entityMap[entity.GetId()] = entity;
        }

        public void RemoveEntity(BaseGameEntity entity)
        {
            BaseGameEntity registered;
            // Removes the entry only when the stored entity is this one, so removing an entity
            // that was replaced leaves its successor registered.
            if (m_entityMap.TryGetValue(entity.GetId(), out registered) && registered == entity)
            {
                m_entityMap.Remove(entity.GetId());
            }
        }

        public BaseGameEntity GetEntityFromId(long id)
        {
            BaseGameEntity entity;
            // An unknown id returns null.
            m_entityMap.TryGetValue(id, out entity);
            return entity;
        }
    }
}
