/*
 * Contract for objects that expose a readable and writable integer uid.
 */
using UnityEngine;

public interface IUIDObject 
{
    int uid { get; set; }
}
