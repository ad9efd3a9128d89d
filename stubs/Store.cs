// Stand-in for the billing service, on the scene's "Store" object: nothing is bought here.
using System.Collections.Generic;
using UnityEngine;

public class Store : MonoBehaviour
{
    public static bool initialized;
    private static readonly HashSet<string> bought = new HashSet<string>();

    void Start() { initialized = true; }

    public static bool HasPurchasedItem(string item)
    {
        bool has = bought.Contains(item);
        Engine.Print("store: " + item + (has ? " bought" : " not bought"));
        return has;
    }

    public static void OpenStore(string item) { Engine.Print("store: page of " + item + " opened"); }

    // For a test's own call only: marks the item bought or not.
    public static void SetBoughtForTest(string item, bool has)
    {
        if (has) bought.Add(item);
        else bought.Remove(item);
    }
}
