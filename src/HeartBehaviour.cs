/*
 * Shows one heart of the health bar, full or empty. Its sibling index is its heart number, and
 * heart n is full while player.hp is greater than n. The sprite is swapped only when that state
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartBehaviour : MonoBehaviour {

    public Sprite heartEmpty;
    public Sprite heartFull;

    private PlayerBehaviour player;

    private int heartNr;
    private bool isFull = true;

    private Image image;

    // Use this for initialization
    void Start () {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();

        heartNr = transform.GetSiblingIndex();

        image = GetComponent<Image>();

    }
	
	// Update is called once per frame
	void Update () {
        // Example: with hp 2, hearts 0 and 1 stay full and heart 2 turns empty.
        if (isFull && heartNr >= player.hp)
        {
            isFull = false;
            image.sprite = heartEmpty;
        }
        else if(!isFull && heartNr < player.hp)
        {
            isFull = true;
            image.sprite = heartFull;
        }
	}
}
