/*
 * Builds a 6 by 5 grid of jewel objects under the anchor when the scene starts, placing each one
 * size units apart and tinting it with a random color from a five-color pool.
 */
using UnityEngine;

public class GameMain : MonoBehaviour {
    public GameObject obj=null;
    public GameObject anchor=null;
    public int row;
    public int col;
    public float size;
    public GameObject[,] grid;
    private Color[] colorPool = new Color[5];

    // Use this for initialization
    void Start () {
        row=6;
        col=5;
        size =0.22f;
        grid =new GameObject[row,col];
        
        colorPool[0]=Color.cyan;
        colorPool[1]=Color.green;
        colorPool[2]=Color.yellow;
        colorPool[3]=Color.blue;
        colorPool[4]=Color.red;
        
        for (int i=0;i<row;i++)
        {
            for (int j=0;j<col;j++)
            {
                // Rows run right along x and columns run down along y; i=2, j=1 with size 0.22
                // gives (0.44, -0.22, 0).
                Vector3 pos=new Vector3(i*size, j*size*-1, 0);
                GameObject temp=NGUITools.AddChild(anchor, obj);
                temp.transform.position=anchor.transform.position+pos;
                // PosID is i*row+j, so i=1, j=0 gives 6.
                temp.GetComponent<Jewel>().PosID=i*row+j;
                temp.layer = obj.layer;
                
                // Random.Range on ints excludes the upper bound, so col 5 picks 0 to 4, matching
                // the five pool entries.
                int randcolor = Random.Range(0, col);
                temp.GetComponentInChildren<UIWidget>().color=colorPool[randcolor];
            }
        }
    }
    
    private void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }
    
    // Update is called once per frame
    void Update ()
    {
        
    }
}
