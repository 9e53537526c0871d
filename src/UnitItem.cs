/*
 * A Unit subclass that adds nothing beyond an empty constructor.
 */
using UnityEngine;

public class UnitItem : Unit
{
    public UnitItem()
    {

    }
}
