/*
 * A serializable list of item names where copies of one item sit next to each other, so each run
 * of equal names forms one slot. Callers address slots by index. GetRawIndex maps a slot to the
 * list position where its run starts, and SwitchItems rebuilds the list to swap two runs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Inventory 
{
    public List<string> items;
    public Inventory(){
        items = new List<string>();
    }
    /// <summary>
    /// Inserts after the first matching entry to keep equal names together; new names go to the
    /// end.
    /// </summary>
    public void AddItem(string item){
        for(int i = 0; i < items.Count; i++){
            if(items[i] == item){
                items.Insert(i+1, item);
                return;
            }
        }
        items.Add(item);
    }
    public void RemoveItem(string item){
        items.Remove(item);
    }
    public void UseItems(string item, int quantity){
        for(int i = 0; i < quantity; i++){
            items.Remove(item);
        }
    }
    public int Quantity(string item){
        int count = 0;
        foreach(string s in items){
            if(s.Equals(item)) count++;
        }
        return count;
    }
    public string GetItem(int index){
        int rawIndex = GetRawIndex(index);
        if(rawIndex == -1) return null;
        return items[rawIndex];
        
    }
    /// <summary>
    /// Advances until it has passed index changes between neighbours: for [a,a,b,c], slot 1 maps to
    /// position 2 and slot 3 gives -1.
    /// </summary>
    public int GetRawIndex(int index){
        if(items.Count <= 0 ) return -1;
        int counter = 1;
        int i = 0;
        if(items.Count == 1){
            if(index == 0) return 0;
            return -1;
        }
        while(counter <= index){
            i++;
            
            if(i >= items.Count) return -1;
            if(items[i] != items[i - 1]) counter++;
        }
        return i;
    }
    /// <summary>
    /// Counts runs of equal names, which is the number of slots.
    /// </summary>
    public int ItemCount(){
        int count = 0;
        string s = "bloonarius mcBloon";
        for(int i = 0; i < items.Count; i++){
            if(items[i] != s){count++; s = items[i];}
        }
        return count;
    }
    /// <summary>
    /// Builds a new list from the entries before the first slot, the second slot's run, the entries
    /// in between, the first slot's run, then the rest. For example, with [a,b,b,c], swapping slots
    /// 0 and 2 gives [c,b,b,a].
    /// </summary>
    public void SwitchItems(int index1, int index2){
        if(index2 < index1){
            int y = index1;
            index1 = index2;
            index2 = y;
        }
        if(index1 == index2) return;

        List<string> newItemsList = new List<string>();
        
        int itemsIndex = 0;
        int index1Raw = GetRawIndex(index1);
        int index2Raw = GetRawIndex(index2);

        while(itemsIndex < index1Raw){
            newItemsList.Add(items[itemsIndex]);
            itemsIndex++;
        }
        itemsIndex = index2Raw;
        string item2 = GetItem(index2);

        while(itemsIndex < items.Count && items[itemsIndex] == item2){
            newItemsList.Add(items[itemsIndex]);
            itemsIndex++;
        }
        itemsIndex = GetRawIndex(index1 +1);
        if(itemsIndex == -1) return;
        if(itemsIndex != index2Raw) {
            while(itemsIndex < items.Count && itemsIndex < index2Raw){
            newItemsList.Add(items[itemsIndex]);
            itemsIndex++;
        }}
        itemsIndex = index1Raw;
        string item1 = GetItem(index1);
        while(items[itemsIndex] == item1){
            newItemsList.Add(items[itemsIndex]);
            itemsIndex++;
        }
        itemsIndex = GetRawIndex(index2 +1);
        if(itemsIndex != -1){
            while(itemsIndex < items.Count){
            newItemsList.Add(items[itemsIndex]);
            itemsIndex++;
            }
        }
        items = newItemsList;
    }
}
