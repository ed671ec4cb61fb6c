/*
 * Class-only attribute, at most one per class and not inherited, that records the Type a marked
 * editor class is for.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
public class dralaviaCustomManagerEditorAttributes : Attribute
{
    Type m_IsEditorFor;  // Type of editor.
    public dralaviaCustomManagerEditorAttributes(Type isEditorFor) {
        this.m_IsEditorFor = isEditorFor;
    }

    public Type IsEditorFor {
        get { return m_IsEditorFor; }
        set { m_IsEditorFor = value; }
    }
}
