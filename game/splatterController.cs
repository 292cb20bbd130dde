/*
 * Reuses a fixed pool of splatter sprites in ring order, placing, rotating, scaling and tinting
 * the next one on each spawn; resetSplatters hides them all.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


[System.Serializable]
public class splatterController : MonoBehaviour {

    public GameObject[] splatters;
    /// <summary>
    /// Next pool slot to use; it wraps to 0, so with 10 splatters the 11th spawn moves
    /// splatters[0].
    /// </summary>
    public int splatterIndex;
    public Sprite[] splatterSprites;

    public void resetSplatters()
    {
        for (int i = 0; i < splatters.Length; i++)
        {
            splatters[i].SetActive(false);
        }

        splatterIndex = 0;
    }

    public void spawnSplatter(Vector3 pos, string type)
    {
        // Random uniform scale between 0.75 and 1.
        float randomScale = Random.Range(0.75f,1f);

        splatters[splatterIndex].SetActive(true);
        {
            // Only x and y are copied, so each splatter keeps its own depth.
            Vector3 pos2 = splatters[splatterIndex].GetComponent<Transform>().position; pos2.x = pos.x; splatters[splatterIndex].GetComponent<Transform>().position = pos2;
        }
        {
            Vector3 pos2 = splatters[splatterIndex].GetComponent<Transform>().position; pos2.y = pos.y; splatters[splatterIndex].GetComponent<Transform>().position = pos2;
        }
        splatters[splatterIndex].GetComponent<Transform>().localScale = new Vector2(randomScale, randomScale);
        splatters[splatterIndex].GetComponent<Transform>().rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
        // The integer range is 0-4, so at least five sprites must be assigned.
        splatters[splatterIndex].GetComponent<SpriteRenderer>().sprite = splatterSprites[Random.Range(0, 5)];
        
        
        // Wall splatters get a white tint and door and bullet ones a black tint, each with
        // 0.5-0.75 alpha.
        if(type=="wall")
            splatters[splatterIndex].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, Random.Range(0.5f,0.75f));
        else
            splatters[splatterIndex].GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, Random.Range(0.5f, 0.75f));

        splatterIndex++;
        if(splatterIndex >= splatters.Length)
        {
            splatterIndex = 0;
        }
    }
}
