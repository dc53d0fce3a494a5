/*
 * Counts collected items and, once the count reaches targetItemCount, activates the first child
 * object.
 */
using UnityEngine;

public class LevelFinisher : MonoBehaviour {

    public int targetItemCount;
    public int collectedItem;
    public void Collect()
    {
        collectedItem++;
        if (collectedItem >= targetItemCount)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
