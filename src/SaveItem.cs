/*
 * Plain record pairing an ID with an amount and a locked flag.
 */
using UnityEngine;

public class SaveItem
{
    public int ID;
    public int Amount;
    public bool Islocked;
}
