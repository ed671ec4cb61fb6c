using System.Collections.Generic;
using Dralavia;

/// <summary>
/// Extension of linked list with Enumerator access
/// </summary>
public class CDralaviaLinkedList<T> : LinkedList<T>
{
}
