/*
 * Plain record for one function-unlock row, filled field by field from the systemActive XML; any
 * element left absent keeps its default of zero or null.
 */
using LocalDataProto;

public class KKFunctionSystemActive
{
    public int m_systemId = 0;

    public int m_systemType = 0;

    public string m_systemName;

    public int m_activeAccountLv = 0;

    public int m_activeQuestId = 0;

    public int m_activeBattleLvId = 0;

    public int m_guideId = 0;

    public int m_enterBattleLvId = 0;

    public int m_beginSubTitle = 0;

    public int m_endSubTitle = 0;

    public int m_openOrder;
}
