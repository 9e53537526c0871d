/*
 * Declares an empty type with only a parameterless constructor and no state.
 */
using UnityEngine;

public class SkillTree
{
    public SkillTree()
    { 
    }  
};
