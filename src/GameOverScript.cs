/*
 * Draws a game-over message out of blocks over the board, then shows an advertisement.
 * showAndMakeGameOver first lays a background grid of 15 rows and 22 columns under the GameOver
 * transform. It then starts a coroutine that adds one dark block for each entry of GameOverCoords,
 * one every 0.02 seconds. After the last block, ShowAd counts the game in the preferences and
 * shows an ad if one is ready; the prefabs come from BottomContainerShapes on the same object.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;


public class GameOverScript : MonoBehaviour
{
    /// <summary>
    /// Fetched in showAndMakeGameOver; startGOText relies on it being set there first.
    /// </summary>
    private BottomContainerShapes BCS;
    public Transform GameOver;
    public Vector2 offset;
    public Material darkMaterial;
    /// <summary>
    /// Cells of the message as a 1-based column and a row counted from the top; startGOText
    /// converts them to positions.
    /// </summary>
    Vector2[] GameOverCoords;
    public float size = 1f;
    /// <summary>
    /// sizer / size is the distance between block centres; the defaults give 1.1 / 1 = 1.1 units,
    /// which leaves gaps between blocks of size 1.
    /// </summary>
    public float sizer = 1.1f;

    public void showAndMakeGameOver()
    {

        // Rebuilt on every call; the first group uses rows 2 to 7 and the second rows 9 to 14,
        // giving two bands of text.
        GameOverCoords = new Vector2[]{
        new Vector2 (2, 3),
        new Vector2 (2, 4),
        new Vector2 (2, 5),
        new Vector2 (2, 6),
        new Vector2 (3,2),
        new Vector2 (3,7),
        new Vector2 (4,2),
        new Vector2 (4 ,5),
        new Vector2 (4 ,7),
        new Vector2 (5,3),
        new Vector2 (5,5),
        new Vector2 (5,6),
        new Vector2 (7,3),
        new Vector2 (7,4),
        new Vector2 (7,5),
        new Vector2 (7,6),
        new Vector2 (7,7),
        new Vector2 (8,2),
        new Vector2 (8,5),
        new Vector2 (9,2),
        new Vector2 (9,5),
        new Vector2 (10,3),
        new Vector2 (10,4),
        new Vector2 (10,5),
        new Vector2 (10,6),
        new Vector2 (10,7),
        new Vector2 (12,2),
        new Vector2 (12,3),
        new Vector2 (12,4),
        new Vector2 (12,5),
        new Vector2 (12,6),
        new Vector2 (12,7),
        new Vector2 (13,3),
        new Vector2 (14,4),
        new Vector2 (15,3),
        new Vector2 (16,2),
        new Vector2 (16,3),
        new Vector2 (16,4),
        new Vector2 (16,5),
        new Vector2 (16,6),
        new Vector2 (16,7),
        new Vector2 (18,2),
        new Vector2 (18,3),
        new Vector2 (18,4),
        new Vector2 (18,5),
        new Vector2 (18,6),
        new Vector2 (18,7),
        new Vector2 (19,2),
        new Vector2 (19,4),
        new Vector2 (19,7),
        new Vector2 (20,2),
        new Vector2 (20,4),
        new Vector2 (20,7),
        new Vector2 (21,2),
        new Vector2 (21,7),

        new Vector2 (2,10),
        new Vector2 (2,11),
        new Vector2 (2,12),
        new Vector2 (2,13),
        new Vector2 (3,9),
        new Vector2 (3,14),
        new Vector2 (4,9),
        new Vector2 (4,14),
        new Vector2 (5,10),
        new Vector2 (5,11),
        new Vector2 (5,12),
        new Vector2 (5,13),
        new Vector2 (7,9),
        new Vector2 (7,10),
        new Vector2 (8,11),
        new Vector2 (8,12),
        new Vector2 (9,13),
        new Vector2 (9,14),
        new Vector2 (10,11),
        new Vector2 (10,12),
        new Vector2 (11,9),
        new Vector2 (11,10),
        new Vector2 (13,9),
        new Vector2 (13,10),
        new Vector2 (13,11),
        new Vector2 (13,12),
        new Vector2 (13,13),
        new Vector2 (13,14),
        new Vector2 (14,9),
        new Vector2 (14,11),
        new Vector2 (14,14),
        new Vector2 (15,9),
        new Vector2 (15,11),
        new Vector2 (15,14),
        new Vector2 (16,9),
        new Vector2 (16,14),
        new Vector2 (18,10),
        new Vector2 (18,11),
        new Vector2 (18,12),
        new Vector2 (18,13),
        new Vector2 (18,14),
        new Vector2 (19,9),
        new Vector2 (19,12),
        new Vector2 (20,9),
        new Vector2 (20,12),
        new Vector2 (21,10),
        new Vector2 (21,11),
        new Vector2 (21,13),
        new Vector2 (21,14)
    };
        BCS = GetComponent<BottomContainerShapes>();

        //place BonlockContainer
        for (int i = 0; i < 15; i++)
        {
            // i walks the rows and j the columns, so the grid is 22 wide and 15 tall. Each cell
            // sits at offset plus index times spacing, relative to GameOver; for example, j = 3
            // gives x = offset.x + 3.3 with the defaults.
            for (int j = 0; j < 22; j++)
            {
                // z 0.1 puts the grid in a different depth layer from the message blocks, which
                // are created at z 0.
                GameObject ContainerBlock = GameObject.Instantiate(BCS.GOBlock, new Vector3(offset.x + j * sizer / size + GameOver.position.x, offset.y + i * sizer / size + GameOver.position.y, 0.1f), GameOver.rotation);

                //Place visible block
                Transform visibleBlock = GameObject.Instantiate(BCS.block.transform, ContainerBlock.transform.position, Quaternion.identity);
                // The visible block takes its colour from the BlockContainer's shape material, so
                // the GOBlock prefab must carry a BlockContainer whose shape is already set.
                visibleBlock.GetComponent<MeshRenderer>().material = ContainerBlock.GetComponent<BlockContainer>().shape.mat;

                visibleBlock.localScale = new Vector3(size, size, size);
                visibleBlock.SetParent(ContainerBlock.transform);
                // Parenting everything under GameOver keeps the grid together as one group.
                ContainerBlock.transform.SetParent(GameOver);
            }
        }

        StartCoroutine(startGOText());
    }

    private IEnumerator startGOText()
    {
        foreach (Vector2 blackdot in GameOverCoords)
        {
            // Column x maps to index x − 1 and row y to 15 − y, which flips the top-down rows onto
            // the upward grid. For example, (2, 3) lands at offset + (1.1, 13.2) from GameOver
            // with the defaults.
            GameObject ActualBlock = GameObject.Instantiate(BCS.GOBlock, new Vector2(offset.x + (blackdot.x - 1) * sizer / size + GameOver.position.x, offset.y + (15 - blackdot.y) * sizer / size + GameOver.position.y), GameOver.rotation);

            //Place visible block
            Transform visibleBlock = GameObject.Instantiate(BCS.block.transform, ActualBlock.transform.position, Quaternion.identity);
            visibleBlock.GetComponent<MeshRenderer>().material = darkMaterial;
            visibleBlock.localScale = new Vector3(size, size, size);
            visibleBlock.SetParent(ActualBlock.transform);

            ActualBlock.transform.SetParent(GameOver);
            // The 104 entries at 0.02 seconds each make the message build up block by block over
            // at least about two seconds.
            yield return new WaitForSeconds(0.02f);
        }

        // The ad starts only after the last block is placed.
        StartCoroutine(ShowAd());
    }

    private IEnumerator ShowAd()
    {
        //Make ad
        int ads;
        // Count of finished games, kept across sessions; it starts from 0 when the key is absent.
        if (PlayerPrefs.HasKey("AdNumber"))
        {
            ads = PlayerPrefs.GetInt("AdNumber");
        }
        else
        {
            ads = 0;
        }
        // Incremented and saved whether or not an ad is shown.
        ads++;

        //When ads are ready, you can call the Show method.
        if (Advertisement.IsReady())
        {
            if (PlayerPrefs.GetInt("AdNumber") % 5 == 0)
            {
                Advertisement.Show();
            }
            else
            {
                Advertisement.Show();
            }
        }
        PlayerPrefs.SetInt("AdNumber", ads);
        // A single yield, so the method can run as a coroutine.
        yield return null;
    }
}
