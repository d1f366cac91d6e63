/*
 * Holds one item's icon, id, star, server message and local definition.
 */
using UnityEngine;

public class KKUIItemBaseItem
{
    public string m_iconName;
    public int m_id;
    public int m_star;

    public protocol.ItemMsg m_pbItem;
    public LocalDataProto.KKLocalItemInfo m_localItem;
}
