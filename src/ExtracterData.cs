/// <summary>
/// A serializable copy of an Extracter's item, elapsed delay and spawn interval, written to and
/// read from JSON.
/// </summary>
[System.Serializable]
public class ExtracterData
{
    public string itemGenerating;
    public float delay;
    public float spawnTime;
}
