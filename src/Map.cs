/*
 * Builds a minimap texture of the level's box colliders at start and reveals it gradually around
 * the player. wholeMap holds the full layout. exploredMap starts in unexploredColor and, every
 * frame, copies wholeMap pixels lying within visionRadius of the player. Those changes reach the
 * screen only every updateRate seconds, and the image is shown only while the "Map" axis is held.
 * One world unit maps to one pixel, shifted by mapOrigin.
 */
using UnityEngine;
using UnityEngine.UI;

public class Map : MonoBehaviour {

    public GameObject player;
    public GameObject level;
    public Vector2 mapOrigin;
    public int mapWidth = 256;
    public int mapHeight = 144;
    public float updateRate = 1f;
    public float visionRadius = 6f;
    public Color unexploredColor = Color.gray;
    public Color platformColor = Color.white;
    public Color backgroundColor = Color.black;
    private Texture2D wholeMap;
    private Texture2D exploredMap;
    private float timeSinceUpdate = 0f;
    private Vector2 visionRange;
    private RawImage image;
    private float axisThreshhold = 0.1f;

    // Use this for initialization
    void Start () {
        visionRange = new Vector2(visionRadius, visionRadius);
        image = GetComponent<RawImage>();

        // Both textures have the same size, so one pixel coordinate addresses the same spot in
        // each.
        wholeMap = new Texture2D(mapWidth, mapHeight);
        exploredMap = new Texture2D(mapWidth, mapHeight);

        int i;
        int j;

        //create the sprites
        for (i = 0; i < mapWidth; i++){
            for (j = 0; j < mapHeight; j++){
                wholeMap.SetPixel(i, j, backgroundColor);
                exploredMap.SetPixel(i, j, unexploredColor);

            }
        }

        //go through the level and fill in boxes
        BoxCollider2D[] platformBoxes = level.GetComponentsInChildren<BoxCollider2D>();
        // Every BoxCollider2D on level or its children is painted as platform. Its world bounds
        // are shifted by mapOrigin into pixel space.
        foreach (BoxCollider2D box in platformBoxes)
        {
            Vector3 min = box.bounds.min;
            Vector3 max = box.bounds.max;
            min.x += mapOrigin.x;
            min.y += mapOrigin.y;
            max.x += mapOrigin.x;
            max.y += mapOrigin.y;
            // Bounds are truncated to int and the max edge is excluded. For example, a box from x
            // 2.5 to 5.2 with origin 0 paints columns 2, 3 and 4.
            for(int k = (int)min.x; k < (int)max.x; k++)
            {
                for (int l = (int) min.y; l < (int)max.y; l++)
                {
                    wholeMap.SetPixel(k, l, platformColor);
                }
            }
        }

        //refresh the sprites
        wholeMap.Apply();
        // Only exploredMap is displayed; wholeMap serves as the source that revealed pixels are
        // read from.
        image.texture = exploredMap;
    }
	
	// Update is called once per frame
	void Update () {
        UpdateMap();

        timeSinceUpdate += Time.deltaTime;
        // SetPixel changes stay on the CPU copy until Apply uploads them. Batching the upload
        // every updateRate seconds means newly revealed areas appear in steps.
        if(timeSinceUpdate >= updateRate)
        {
            timeSinceUpdate = 0f;
            exploredMap.Apply();
        }


        // The map is visible only while the Map axis is held past the threshold.
        if (Input.GetAxisRaw("Map") > axisThreshhold)
        {
            image.enabled = true;
        } else
        {
            image.enabled = false;
        }
	}


    private void UpdateMap()
    {
        Vector2 playerPosition = new Vector2(player.transform.position.x, player.transform.position.y);

        // The scan covers the square around the player, and the circle test below trims it. For
        // example, with radius 6 at x 10.4, i runs from 4 while i < 16.4, that is up to 16.
        Vector2 corner0 = playerPosition - visionRange;
        Vector2 corner1 = playerPosition + visionRange;
        float visionQuad = visionRadius * visionRadius;

        for(int i = (int) corner0.x; i < corner1.x; i++)
        {
            for(int j = (int)corner0.y; j < corner1.y; j++)
            {
                float dx = i - playerPosition.x;
                float dy = j - playerPosition.y;
                // Squared distances are compared, so no square root is needed.
                if((dx * dx + dy * dy)  <= visionQuad)
                {
                    UpdateMapPixel(i,j);
                }
            }
        }
    }

    private void UpdateMapPixel(int x, int y)
    {
        //shift into the coordinates of the whole map
        x += (int)mapOrigin.x;
        y += (int)mapOrigin.y;

        // The scan square is not clipped to the texture, so shifted coordinates that fall outside
        // it are dropped here.
        if (x < 0 || y < 0 || x >= mapWidth || y >= mapHeight)
        {
            return;
        }
        exploredMap.SetPixel(x, y, wholeMap.GetPixel(x, y));
    }
}
