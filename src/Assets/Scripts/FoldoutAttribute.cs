/*
 * Holds a foldout group name and a flag; Kaiju tags its inspector fields with it.
 */
using UnityEngine;

public class FoldoutAttribute : PropertyAttribute
{
    public string name;
    public bool foldEverything;

    public FoldoutAttribute(string name, bool foldEverything = false)
    {
        this.foldEverything = foldEverything;
        this.name = name;
    }
}
