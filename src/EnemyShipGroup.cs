/*
 * Spawns a fixed formation of child EnemyShips together. Awake records each child's local position
 * with z set to 0; Spawn activates the group, gives every ship m_Direction, returns each to its
 * recorded spot and then moves the root. The group counts as available only when every child is,
 * and Kill and ResetAll pass straight through to each child.
 */
using UnityEngine; 

public class EnemyShipGroup : MonoBehaviour
{

    EnemyShip[] m_ShipsInGroup;
    Vector3[] m_ChildLocalPositions;

    public Vector3 m_Direction;


    Transform m_Transform;

    void Awake()
    {
        m_ShipsInGroup = GetComponentsInChildren<EnemyShip>();
        
        m_ChildLocalPositions = new Vector3[m_ShipsInGroup.Length];
        for (int i = 0; i < m_ChildLocalPositions.Length; i++)
        {
            m_ChildLocalPositions[i] = m_ShipsInGroup[i].transform.localPosition;
            m_ChildLocalPositions[i].z = 0;
        }
        m_Transform = transform;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void Spawn(Vector3 position)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < m_ShipsInGroup.Length; i++)
        {
            m_ShipsInGroup[i].m_ShipDirection = m_Direction;
            m_ShipsInGroup[i].SpawnLocal(m_ChildLocalPositions[i]);
        }
        // Moving the root after SpawnLocal carries the whole formation along, since the children
        // keep their local offsets.
        m_Transform.position = position;
    }

    public bool Available
        {
            get
            {
                for (int i = 0; i < m_ShipsInGroup.Length; i++)
                {
                    if (!m_ShipsInGroup[i].m_SpriteBase.m_Available)
                        return false;
                }
                return true;
            }
        }

        public void Kill()
        {
            for (int i = 0; i < m_ShipsInGroup.Length; i++)
            {
                m_ShipsInGroup[i].m_SpriteBase.Kill();
            }
        }

        public void ResetAll()
        {
            for (int i = 0; i < m_ShipsInGroup.Length; i++)
            {
                m_ShipsInGroup[i].ResetAll();
            }
        }
}
