using UnityEngine;

// needed to use a generic class in the scene, and Pair fit the bill

public class Pair<A, B>
{
    /// <summary>
    /// No constructor; both fields hold their type's default until assigned.
    /// </summary>
    public A first;
    public B second;
}
