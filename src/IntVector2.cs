/*
 * Mutable integer x/y pair; Challenger stores its block size in one.
 */
using UnityEngine;

public struct IntVector2
{
    public int x;
    public int y;
    
    public IntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
    
}
