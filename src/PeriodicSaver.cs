/*
 * Saves an object once whenever SaveCaptain.count moves past its saveCount.
 */
using UnityEngine;

public interface PeriodicSaver
{
    int saveCount {get; set;}
    void Save();
    public void TrySave(){
        if(saveCount < SaveCaptain.count){
            Save();
            saveCount = SaveCaptain.count;
        }
    }
}
