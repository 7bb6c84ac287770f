/*
 * Builds a new game piece: SpawnShape picks a type number, either weighted-random from
 * RandomTypeIndex or forced by GameMaster.GM.DebugShapes when that is zero or more. A switch then
 * fills in the block offsets, block count, drag offset and a material index that selects an entry
 * of GameMaster.GM.Materialer. SpawnShape runs on an existing instance but returns a fresh Shape,
 * and only the material index is written to the calling instance.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class Shape
{
	public string Name;
    public int TypeIdNumber;
    /// <summary>
    /// Number of cells; in every case below it equals the length of Blocks.
    /// </summary>
    public int Size;
    public Material mat;
    /// <summary>
    /// SpawnShape writes this on the instance it is called on rather than on the returned shape,
    /// and uses it only for the material lookup. Being non-public, Unity does not serialize it.
    /// </summary>
    int matIndex;
    /// <summary>
    /// Each case sets this to the negated centre of the blocks' bounding box. For the L of case 9,
    /// the blocks span x 0..2 and y -2..0, giving centre (1,-1), so dragpoint is (-1,1).
    /// </summary>
    public Vector2 dragpoint;
    /// <summary>
    /// Cell offsets in grid units; every shape contains the cell (0,0).
    /// </summary>
    public List<Vector2> Blocks = new List<Vector2>();

public Shape SpawnShape()
{
	Shape testShape = new Shape();
   
    testShape.TypeIdNumber = RandomTypeIndex();
    // Any non-negative DebugShapes value replaces the random pick, so a single type can be forced;
    // a value above 18 reaches the default case.
    if(GameMaster.GM.DebugShapes>=0){
    	testShape.TypeIdNumber = GameMaster.GM.DebugShapes;
    }
    switch (testShape.TypeIdNumber)
    {
    	//det en shapen
    	//square 1
        case 0:
        	testShape.Size = 1;
			// InsertRange at index 0 on the new, empty list simply fills it in the order written.
			testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0)});
			testShape.dragpoint = new Vector2(0,0);
			matIndex =0;
			break;
		//Big square
		case 1:
        	testShape.Size = 3;
			testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0),
			new Vector2(0, 1),
			new Vector2(1, 0)});
			testShape.dragpoint = new Vector2(-0.5f,-0.5f);
			matIndex = 1;
			break;
			//Big squarett
		 case 2:
        	testShape.Size = 3;
			testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0),
			new Vector2(-1, 0),
			new Vector2(0, -1)});
			testShape.dragpoint = new Vector2(0.5f,0.5f);
			matIndex =1;
			break;
		    //Big squareert
         case 3:
			testShape.Size = 3;
        	testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0),
			new Vector2(1, 0),
			new Vector2(0, -1)});
			testShape.dragpoint = new Vector2(-0.5f,0.5f);
			matIndex = 2;		
			break;
			 //Big squareett
         case 4:
			testShape.Size = 3;
        	testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0),
			new Vector2(-1, 0),
			new Vector2(0, 1)});
			testShape.dragpoint = new Vector2(0.5f,-0.5f);
			matIndex =2;		
			break;
		 //Big line +-
		 case 5:
		 	testShape.Size = 4;
        	testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0),
			new Vector2(-1, 0),
			new Vector2(1, 0),
			new Vector2(2, 0)});
			testShape.dragpoint = new Vector2(-0.5f,0);
			matIndex =3;
			break;
         //big line up
         case 6:
		 	testShape.Size = 4;
        	testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0),
			new Vector2(0, -1),
			new Vector2(0, 1),
			new Vector2(0, 2)});
			testShape.dragpoint = new Vector2(0,-0.5f);
			matIndex =3;
			break;
		 //+++
		 case 7:
		 	testShape.Size = 5;
        	testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0),
			new Vector2(-1, 0),
			new Vector2(-2, 0),
			new Vector2(1, 0),
			new Vector2(2, 0)});
			testShape.dragpoint = new Vector2(0,0);
			matIndex =4;
			break;
         //big line up
         case 8:
		 	testShape.Size = 5;
        	testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0),
			new Vector2(0, -1),
			new Vector2(0, -2),
			new Vector2(0, 1),
			new Vector2(0, 2)});
			testShape.dragpoint = new Vector2(0,0);
			matIndex =4;
			break;
		 		 //L
		 case 9:
		 	testShape.Size = 5;
        	testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0),
			new Vector2(1, 0),
			new Vector2(2, 0),
			new Vector2(0, -1),
			new Vector2(0, -2)});
			testShape.dragpoint = new Vector2(-1,1);
			matIndex =4;
			break;
		 //J
		 case 10:
		 	testShape.Size = 5;
        	testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0),
			new Vector2(-1, 0),
			new Vector2(-2, 0),
			new Vector2(0, -1),
			new Vector2(0, -2)});
			testShape.dragpoint = new Vector2(1,1);
			matIndex =4;
			break;
		 //J
		 case 11:
		 	testShape.Size = 5;
        	testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0),
			new Vector2(-1, 0),
			new Vector2(-2, 0),
			new Vector2(0, 1),
			new Vector2(0, 2)});
			testShape.dragpoint = new Vector2(1,-1);
			matIndex =4;
			break;
		 		 //L
		 case 12:
		 	testShape.Size = 5;
        	testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(0, 0),
			new Vector2(1, 0),
			new Vector2(2, 0),
			new Vector2(0, 1),
			new Vector2(0, 2)});
			testShape.dragpoint = new Vector2(-1,-1);
			matIndex =4;
			break;
		//3x3
		case 13:
			testShape.Size = 9;
			testShape.Blocks.InsertRange(0, new Vector2[] {
			new Vector2(-1, -1),
			new Vector2(-1, 0),
			new Vector2(-1, 1),
			new Vector2(0, -1),
			new Vector2(0, 0),
			new Vector2(0, 1),
			new Vector2(1, -1),
			new Vector2(1, 0),
			new Vector2(1, 1)});
			testShape.dragpoint = new Vector2(0, 0);
			matIndex = 0;
			break;
			//line2
			case 14:
				testShape.Size = 2;
				testShape.Blocks.InsertRange(0, new Vector2[] {
				new Vector2(0, 0),
				new Vector2(0, 1)});
				testShape.dragpoint = new Vector2(0,-0.5f);
				matIndex = 5;
				break;
			//line2
			case 15:
				testShape.Size = 2;
				testShape.Blocks.InsertRange(0, new Vector2[] {
				new Vector2(0, 0),
				new Vector2(1, 0)});
				testShape.dragpoint = new Vector2(-0.5f,0);
				matIndex = 5;
				break;
		//line3
			case 16:
				testShape.Size = 3;
				testShape.Blocks.InsertRange(0, new Vector2[] {
				new Vector2(0, 0),
				new Vector2(0, 1),
				new Vector2(0, -1)});
				testShape.dragpoint = new Vector2(0,0);
				matIndex = 6;
				break;
			//line3
			case 17:
				testShape.Size = 3;
				testShape.Blocks.InsertRange(0, new Vector2[] {
				new Vector2(0, 0),
				new Vector2(1, 0),
				new Vector2(-1, 0)});
				testShape.dragpoint = new Vector2(0,0);
				matIndex = 6;
				break;
			//Square 2x2
			case 18:
				testShape.Size = 4;
				testShape.Blocks.InsertRange(0, new Vector2[] {
				new Vector2(0, 0),
				new Vector2(1, 0),
				new Vector2(0, 1),
				new Vector2(1, 1)});
				testShape.dragpoint = new Vector2(-0.5f,-0.5f);
				matIndex = 0;
				break;


			// An unknown id leaves Blocks empty, Size at 0 and matIndex at whatever this instance
			// last held, so the material lookup below still runs with that old index.
			default:
				Debug.Log("error - shape does not exist!");
				break;

    }

    // Indices 0 to 6 are used above, so Materialer needs at least seven entries.
    testShape.mat = GameMaster.GM.Materialer[matIndex];
   
		return testShape;
    	

}
/// <summary>
/// Maps a uniform draw over 25 values onto the 19 types with uneven weights. Draws 0 to 13 pass
/// through (1/25 each), 14 to 21 fold in pairs onto types 14 to 17 (2/25 each), and 22 to 24 all
/// give type 18 (3/25).
/// </summary>
int RandomTypeIndex(){ //slumpa typ på shape
		
    	      // The int overload of Random.Range excludes its upper bound, so idNumber is 0 to 24.
    	      int idNumber =Random.Range(0,25);
                int typeIdNumber;
                if(idNumber<=13){
                typeIdNumber = idNumber;
                }
                else if(idNumber<=21){
                // Uses integer division; for example 19 gives (19-14)/2+14 = 2+14 = 16.
                typeIdNumber = (idNumber-14)/2 +14;
                }
                else{
                // Integer division keeps (idNumber-22)/3 at 0 for 22, 23 and 24, so this branch
                // always yields 18.
                typeIdNumber = (idNumber-22)/3+18;
                }
                return typeIdNumber;
            }

}
