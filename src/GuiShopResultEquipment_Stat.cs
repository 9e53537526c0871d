/*
 * Shows one stat row as a name and a number. Reset caches the Name and Value child labels and must
 * run before SetStat, which writes the number with ToString.
 */
using UnityEngine;

public class GuiShopResultEquipment_Stat: MonoBehaviour 
{
    private UILabel m_name;
    private UILabel m_value;

    public void SetStat( string name, int value ) {
        m_name.text = name;
        m_value.text = value.ToString();
    }

    public void Reset() {
        if( m_name == null ) {
            m_name = transform.Find( "Name" ).GetComponent<UILabel>();
        }

        if( m_value == null ) {
            m_value = transform.Find( "Value" ).GetComponent<UILabel>();
        }
    }
}
