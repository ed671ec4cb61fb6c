/// <summary>
/// Generic hash set that adds nothing to the base HashSet.
/// </summary>
public class CDralaviaHashSet<T> : System.Collections.Generic.HashSet<T>
{

    public CDralaviaHashSet()
    {
    }
}
