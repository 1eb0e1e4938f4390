/*
 * Keeps a static list of save callbacks. SaveAll runs them in registration order and, if flush is
 * set, replaces the list afterwards. On application quit they all run without flushing.
 */
using System.Collections.Generic;
using UnityEngine;
public class SaveManager : MonoBehaviour
{
    public delegate void Save();
    static List<Save> saveCommands = new List<Save>();
    public static void SaveAll(bool flush)
    {
        foreach(Save s in saveCommands)
        {
            s();
        }
        if(flush)
        {
            saveCommands = new List<Save>();
        }
    }
    public static void Register(Save saver)
    {
        saveCommands.Add(saver);
    }
    public static void Withdraw(Save saver)
    {
        // Removes the first matching delegate. Nothing happens if it was never registered.
        saveCommands.Remove(saver);
        Debug.Log("removed");
    }
    void OnApplicationQuit() 
    {
        SaveAll(false);
    }
}
