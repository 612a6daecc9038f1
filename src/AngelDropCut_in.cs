using UnityEngine;

/// <summary>
/// Cut-in shown when the stage's clear condition is reached (the "angel drop"), on its prefab
/// Pazzle/Prefabs/AngelDropCut_in.
/// </summary>
public class AngelDropCut_in : MonoBehaviour
{
}
