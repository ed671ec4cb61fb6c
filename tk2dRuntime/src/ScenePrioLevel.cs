/*
 * Scene priority levels, ordered Low (0), Normal (1), High (2).
 */
using UnityEngine;

public enum ScenePrioLevel
{
    Low,
    Normal,
    High
}
