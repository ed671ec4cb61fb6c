/// <summary>
/// Adds nothing to the base set; only the name differs.
/// </summary>
public class CDralaviaHashSet<T> : Dralavia.Collections.Generic.HashSet<T>
{

    public CDralaviaHashSet()
    {
    }
}
