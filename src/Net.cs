/*
 * Runs a 10x10 block-placement board. It builds the grid of cell objects, accepts shapes dropped
 * at a cell, clears full lines and ends the game when no waiting shape fits. DropItem checks every
 * block of a shape before moving any of them. CheckRowsAndCols then queues full lines, and
 * LineDestroyer empties them in the data while DestroyVisualLine animates them over time. The
 * tweenRunning flag is set during those animations, so DropItem refuses drops and queued obstacles
 * wait. Update acts on two flags set elsewhere: the game-over test after line clearing, and a
 * stone requested through InsertObstacleASAP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class Net : MonoBehaviour {

    /// <summary>
    /// Cells per side. The grid is square, so this bounds both indices and also sets how many cells
    /// CreateBeholdere puts in each group.
    /// </summary>
    public const int BeholderePerRaekke = 10;

    public Transform ShapeContainer;
    public Score scoretracker;
    public Text DebugText;
    public RotatingCube thinkObject;

    public bool enableRandomStones = true;

    /// <summary>
    /// Must not exceed BeholderePerRaekke squared (100), because cell b is stored at Nettet[b %
    /// 10][b / 10].
    /// </summary>
    public int AntalBeholdere = 100;
    public float AfstandMellemBeholdere = 1.1f;

    /// <summary>
    /// Indexed [x][y]: the first index is the horizontal position and the second the vertical one.
    /// Start allocates the inner arrays.
    /// </summary>
    public GameObject[][] Nettet = new GameObject[BeholderePerRaekke][];
    public GameObject Beholder;

    /// <summary>
    /// Full lines found by CheckRowsAndCols wait here until LineDestroyer processes them and clears
    /// the list.
    /// </summary>
    public List<GameObject[]> RowsCols = new List<GameObject[]>();

    /// <summary>
    /// Set while line-clearing animations run, and by GameOver. Drops and queued obstacles wait on
    /// it.
    /// </summary>
    private bool tweenRunning = false;

    [SerializeField] private GameObject StoneMeshPrefab;
    [SerializeField] private GameObject StoneBomb;
    [SerializeField] private GameObject StoneEnd;
    [SerializeField] private Material[] StoneMaterials;

    /// <summary>
    /// Set by LineDestroyer so that the next Update runs the game-over test once, after the line
    /// clears have been applied.
    /// </summary>
    private bool timeToCheckPossibilities = false;
    private bool timeToInsertObstacle = false;
    private int typeOfObstacleToInsert;

    void Start () {
        for (int i = 0; i < BeholderePerRaekke; i++)
        {
            // The inner arrays must exist before CreateBeholdere writes into them.
            Nettet[i] = new GameObject[BeholderePerRaekke];
        }

        CreateBeholdere();
    }


    private void Update()
    {
        if (timeToCheckPossibilities)
        {
            timeToCheckPossibilities = false;
            if (!PossibleMoves())
            {
                GameOver();
            }
        }

        // A requested obstacle is held back until no line animation is running.
        if (timeToInsertObstacle && !tweenRunning)
        {
            timeToInsertObstacle = false;
            InsertObstacle();
        }
    }

    private void GameOver()
    {
        tweenRunning = true;
        GameMaster.GM.GameOver();
        scoretracker.SaveScore();
    }

    private void CreateBeholdere()
    {
        int i=0;
        int j=0;
        float addToX = 0;
        float addToY = 0;
        for (int b = 0; b < AntalBeholdere; b++)
        {
            // X advances one spacing per cell and resets to 0 at the start of each group of 10,
            // which also steps Y up. For example, b=0 lands at offset (0, 1.1), b=9 at (9.9, 1.1)
            // and b=10 at (0, 2.2).
            addToX += AfstandMellemBeholdere;

            if (b % BeholderePerRaekke == 0)
            {
                addToY += AfstandMellemBeholdere;
                addToX = 0;
            }
            i = b % BeholderePerRaekke;
            j = b / BeholderePerRaekke;
            Nettet[i][j] = Instantiate(Beholder, new Vector3(transform.position.x + addToX, transform.position.y + addToY, transform.position.z), transform.rotation);
            Nettet[i][j].transform.SetParent(transform);
        }
    }

    

    /// <summary>
    /// Places a shape with its origin at cell (BaseCol, BaseRow) and returns whether it was placed.
    /// Nothing moves unless every block fits. For example, offsets (0,0) and (1,0) at BaseCol 9
    /// need x=10, which is outside the grid, so the method returns false and the shape stays where
    /// it was.
    /// </summary>
    public bool DropItem(GameObject ShapeToDrop, int BaseCol, int BaseRow)
    {
        

        if (tweenRunning)
        {
            return false;
        }


        bool tryingMove = true;
        foreach (Vector2 myblock in ShapeToDrop.GetComponent<BlockContainer>().shape.Blocks)
        {
            if (!CheckSingleBlock(BaseCol + Mathf.RoundToInt(myblock.x), BaseRow + Mathf.RoundToInt(myblock.y)))
            {
                tryingMove = false;
            }
        }

        if (tryingMove)
        {
            // Each DropBlock reparents child 0 into a cell, so the next GetChild(0) is the
            // following block. The n-th child therefore goes to the n-th offset, matching the
            // order in which ShapeSpawner created them.
            foreach (Vector2 myblock in ShapeToDrop.GetComponent<BlockContainer>().shape.Blocks)
            {
                DropBlock(ShapeToDrop.transform.GetChild(0), BaseCol + Mathf.RoundToInt(myblock.x), BaseRow + Mathf.RoundToInt(myblock.y));
                // One point per placed block.
                scoretracker.AddPoint();
            }
            ShapeToDrop.transform.root.GetComponent<BottomContainerShapes>().DestroyShape(ShapeToDrop);
            // Lines are checked after placement because the new blocks may complete them.
            CheckRowsAndCols();
            GameMaster.GM.ShapeDropped();
        }

        return tryingMove;
    }

    private bool CheckSingleBlock(int x, int y)
    {
        // A cell is usable only inside 0..9 on both axes and with nodeType -1 or 0. Normal blocks
        // (1) and stones (3) occupy it.
        bool valid = true;

        if (x< 0 || BeholderePerRaekke <= x || y<0 || BeholderePerRaekke <= y)
        {
            //outside bounds
            valid = false;
        }else if (Nettet[x][y].GetComponent<Node>().nodeType > 0)
        {
            //not free
            valid = false;
        }        
        return valid;
    }

    

    private void DropBlock(Transform blockGO, int x, int y)
    {
        // Snaps the block onto the cell and hands it to the cell's Node. Setting nodeTypeCrnt to 1
        // makes clearing this block worth 1 point later.
        blockGO.position = new Vector3(Nettet[x][y].transform.position.x, Nettet[x][y].transform.position.y, Nettet[x][y].transform.position.z);
        blockGO.SetParent(Nettet[x][y].transform);
        Nettet[x][y].GetComponent<Node>().currentContents = blockGO;
        Nettet[x][y].GetComponent<Node>().nodeType = 1;
        Nettet[x][y].GetComponent<Node>().nodeTypeCrnt = 1;
    }

    /// <summary>
    /// Queues every full Nettet[i][*] and then every full Nettet[*][i], where full means each cell
    /// has nodeType &gt; 0. A cell where a full row crosses a full column appears in both lines.
    /// LineDestroyer starts even when nothing is queued, so the game-over test still runs.
    /// </summary>
    private void CheckRowsAndCols()
    {
        bool freeblocks = true;

        for (int i = 0; i < Nettet.Length; i++)
        {
            for (int j = 0; j < Nettet[i].Length; j++)
            {
                if (Nettet[i][j].GetComponent<Node>().nodeType <= 0)
                {
                    freeblocks = false;
                }
            }
            if (freeblocks)
            {
                RowsCols.Add(Nettet[i]);
            }
            freeblocks = true;
        }

        for (int i = 0; i < Nettet[0].Length; i++)
        {
            freeblocks = true;
            for (int j = 0; j < BeholderePerRaekke; j++)
            {
                if (Nettet[j][i].GetComponent<Node>().nodeType <= 0)
                {
                    freeblocks = false;
                }
            }
            if (freeblocks)
            {
                // Nettet holds no arrays for this direction, so a new array is gathered to give
                // RowsCols a line in the same form.
                GameObject[] mycol = new GameObject[BeholderePerRaekke];
                for (int j = 0; j < BeholderePerRaekke; j++)
                {
                    mycol[j] = Nettet[j][i];
                }
                RowsCols.Add(mycol);
            }
            freeblocks = true;
        }
        StartCoroutine(LineDestroyer());
    }

    IEnumerator LineDestroyer()
    {
        // Only the first line's animation plays sounds.
        bool firstline = true;

        if (RowsCols.Count > 0)
        {
            foreach (GameObject[] line in RowsCols)
            {
                DestroyActualLine(line);
                StartCoroutine(DestroyVisualLine(line,firstline));
                firstline = false;
            }
        }

        //wait to it is all done.        
        yield return new WaitForEndOfFrame();
        // The test itself runs in the next Update, after this frame has ended.
        timeToCheckPossibilities = true;
        RowsCols.Clear();
    }

    /// <summary>
    /// Each clear costs one hit, and a cell that reaches 0 becomes empty (-1). A cell at 1 hit or
    /// fewer is freed by one clear. A stone starts at 3 and needs three clears, and a crossing cell
    /// counted in a row and a column loses two hits at once.
    /// </summary>
    private void DestroyActualLine(GameObject[] line)
    {
        foreach (GameObject lineblock in line)
        {
            lineblock.GetComponent<Node>().nodeHits--;
            if (lineblock.GetComponent<Node>().nodeHits <= 0)
            {
                lineblock.GetComponent<Node>().nodeType = -1;
            }
        }
    }

    /// <summary>
    /// Walks the line with 0.08 s between visible changes. Cells that are now empty shrink their
    /// block, and stones still standing switch to the material for their remaining hits. It then
    /// waits a second, restores the sound pitch and, one frame later, releases tweenRunning.
    /// </summary>
    IEnumerator DestroyVisualLine(GameObject[] line,bool SoundFX)
    {
        tweenRunning = true;
        foreach (GameObject lineblock in line)
        {           
            if (lineblock.GetComponent<Node>().nodeHits <= 0)
            {
                DestroyBlock(lineblock.transform,SoundFX);
                yield return new WaitForSeconds(0.08f);
            }
            if (lineblock.GetComponent<Node>().nodeType>= 2 && lineblock.GetComponent<Node>().nodeHits >= 1)
            {
                obstacleUpdateMat(lineblock);
                yield return new WaitForSeconds(0.08f);
            }           
        }
        yield return new WaitForSeconds(1.0f);
        GameMaster.GM.restoreSFXPitch();
        
        yield return new WaitForEndOfFrame();
        tweenRunning = false;
    }

    private void DestroyBlock(Transform targetblock, bool SoundFX)
    {
        if (targetblock.GetComponent<Node>().currentContents != null)
        {
            int blockpoints;
            // A cell shared by a row and a column is reached twice: empty it now, so its block goes once.
            Transform contents = targetblock.GetComponent<Node>().currentContents;
            targetblock.GetComponent<Node>().currentContents = null;
            // The block shrinks to nothing over 0.3 s. The scoring, the stone's end effect and the
            // sound all happen only when that finishes.
            var tweenseq = DOTween.Sequence();
            tweenseq.Append(contents.transform.DOScale(new Vector3(0, 0, 0), 0.3f));
            tweenseq.AppendCallback(() => {
                // A cell that last held a stone (nodeTypeCrnt 3) scores 5 and spawns StoneEnd. Any
                // other block scores 1.
                if (targetblock.GetComponent<Node>().nodeTypeCrnt == 3)
                {
                    Instantiate(StoneEnd, contents.position, contents.rotation);
                    blockpoints = 5;
                }
                else
                {
                    blockpoints = 1;
                }
                Destroy(contents.gameObject);
                
                if(SoundFX)
                {
                    GameMaster.GM.PlaySingle(3);
                    // Each block of the first line raises the pitch by 10 percent on top of the
                    // last. A full 10-block line therefore ends about 2.59 times higher, until
                    // DestroyVisualLine restores it.
                    GameMaster.GM.sfxPitch(GameMaster.GM.sfxManager.pitch * 1.1f);
                }
                
                scoretracker.AddPoint(blockpoints);
            });
            tweenseq.Play();
            
            

        }
    }

    /// <summary>
    /// Returns true as soon as any waiting shape fits anywhere. It tries every anchor (i, j)
    /// against each of the three slots under ShapeContainer, so ShapeContainer needs at least three
    /// children. A slot with no shape never counts as a move.
    /// </summary>
    private bool PossibleMoves()
    {
        // The indicator is switched on for the search and off again on both return paths.
        thinkObject.rotCube(true);
        int tempx, tempy;

        string debugLogger = "";
        for (int i = 0; i < Nettet.Length; i++)
        {
            for (int j = 0; j < Nettet[i].Length; j++)
            {
                for (int k = 0; k <= 2; k++)
                {
   
                    bool canBePlaced = false;

                    if (ShapeContainer.GetChild(k).childCount > 0)
                    {
                        canBePlaced = true;
                        foreach (Vector2 myblock in ShapeContainer.GetChild(k).GetChild(0).GetComponent<BlockContainer>().shape.Blocks)
                        {
                            tempx = i + (int)myblock.x;
                            tempy = j + (int)myblock.y;
                            // The y test also uses Nettet.Length, which is the same 10 because the
                            // grid is square.
                            if (0 <= tempx && tempx < Nettet.Length &&
                                0 <= tempy && tempy < Nettet.Length)
                            {
                                //Ok, within the bounds
                                if (Nettet[tempx][tempy].GetComponent<Node>().nodeType > 0)
                                {
                                    //block isnt free
                                    canBePlaced = false;
                                }
                            }
                            else
                            {
                                canBePlaced = false;
                            }
                        }
                        if (canBePlaced)
                        {
                            DebugText.text = debugLogger;
                        }
                    }
                    if(canBePlaced)
                    {                        
                        thinkObject.rotCube(false);
                        return true;
                    }
                }
            }
        }
        thinkObject.rotCube(false);
        return false;
    }

    private void UpdateDebug(string input)
    {
        DebugText.text = input;
    }

     

    /// <summary>
    /// Handles only type 0. It puts a stone with 3 hits on a random cell (integer Random.Range
    /// gives 0 to 9), destroying any block that was there. Other types only print. In both cases it
    /// rechecks lines, since a stone can fill the last gap of a row or column.
    /// </summary>
    public void InsertObstacle()
    {
        int tempx;
        int tempy;
        GameObject tempstone;
        switch (typeOfObstacleToInsert)
        {
            case 0: //stone
                tempx = Random.Range(0,BeholderePerRaekke);
                tempy = Random.Range(0, BeholderePerRaekke);
                if( Nettet[tempx][tempy].GetComponent<Node>().currentContents!=null )
                {
                    Destroy(Nettet[tempx][tempy].GetComponent<Node>().currentContents.gameObject);
                }
                tempstone = Instantiate(StoneMeshPrefab, Nettet[tempx][tempy].transform.position, Nettet[tempx][tempy].transform.rotation);
                // The effect object is placed 2 units along -z and left unparented, while the
                // stone mesh goes under the cell.
                Instantiate(StoneBomb, Nettet[tempx][tempy].transform.position - new Vector3(0, 0, 2), Nettet[tempx][tempy].transform.rotation);
                tempstone.transform.SetParent(Nettet[tempx][tempy].transform);
                Nettet[tempx][tempy].GetComponent<Node>().currentContents = tempstone.transform;
                Nettet[tempx][tempy].GetComponent<Node>().nodeType = 3;
                Nettet[tempx][tempy].GetComponent<Node>().nodeTypeCrnt = 3;
                Nettet[tempx][tempy].GetComponent<Node>().nodeHits = 3;
                obstacleUpdateMat(tempstone.transform.parent.gameObject);
                break;

            default:
                print("Fall through error!");
                break;
        }
        CheckRowsAndCols();
    }

    /// <summary>
    /// Only records the request, and Update carries it out on a frame with no line animation
    /// running. A second call before then replaces the type, so only one obstacle is inserted.
    /// </summary>
    public void InsertObstacleASAP(int type)
    {
        timeToInsertObstacle = true;
        typeOfObstacleToInsert = type;
    }

    /// <summary>
    /// Chooses the stone material by hits lost: 3 hits gives StoneMaterials[0], 2 gives [1] and 1
    /// gives [2], so the array needs at least three entries. Only nodeType 3 has a case; any other
    /// type prints.
    /// </summary>
    private void obstacleUpdateMat(GameObject lineblock)
    {
        
        switch (lineblock.GetComponent<Node>().nodeType)
        {
            case 3: //stone
                lineblock.GetComponent<Node>().currentContents.GetComponent<MeshRenderer>().material = StoneMaterials[3-lineblock.GetComponent<Node>().nodeHits];
                break;

            default:
                print("ERROR!");
                break;
        }
    }
}
