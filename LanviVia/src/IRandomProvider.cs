/*
 * Generic contract for any source that yields a random value of type T.
 */
using UnityEngine;


public interface IRandomProvider<T>
{
    T GetRandomValue();
}
