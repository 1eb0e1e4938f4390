/*
 * Looks up a structure template by asset name and parses its JSON into a BlockChange, returning
 * null when none matches; Start must run first to set the shared instance.
 */
using UnityEngine;

public class StructureManager : MonoBehaviour
{
    [SerializeField]
    private TextAsset[] structures;
    
    private static StructureManager instance;

    public void Start()
    {
        instance = this;
    }

    public static BlockChange GetStructure(string name)
    {
        foreach(TextAsset text in instance.structures)
        {
            if(text.name == name)
            {
                return JsonUtility.FromJson<BlockChange>(text.text);
            }
        }
        return null;
    }
}
