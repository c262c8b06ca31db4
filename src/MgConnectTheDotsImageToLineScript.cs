/*
 * Turns a line drawing in SignTexture into an ordered list of key points in lines, computed once
 * in Start. setPoints splits the texture into background and stroke cells. sceleting marks the
 * middle of each horizontal and vertical stroke run, then prunes stray cells. getLines walks the
 * marked cells into a path and keeps its start, its sharpest bends and, for open shapes, its end.
 * All three rewrite the shared points grid in place, so they must run in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class MgConnectTheDotsImageToLineScript : MonoBehaviour {

	public Texture2D SignTexture;

	/// <summary>
	/// Key points in grid coordinates, with y counted down from the top row: the path start, one
	/// point per detected bend, and the path end when it lies more than width/10 from the start.
	/// </summary>
	public List<Vector2> lines;

	private int width;
	private int height;
	/// <summary>
	/// Cell states in points are background, untouched stroke and blue skeleton candidate;
	/// sceleting writes gray for pruned cells and the path walk writes red for visited ones.
	/// </summary>
	private Color fone = Color.black;
	private Color pen = Color.white;
	private Color blue = Color.blue;

	/// <summary>
	/// Indexed [x][y]; the one-cell outer border is always background, so checkPoint can read all
	/// eight neighbours of any interior cell.
	/// </summary>
	private Color[][] points;
	private GameObject[][] blocks;

	private bool debug = false;

	private List<Vector2> temp;

	/// <summary>
	/// Per path index, the distance of temp[i] from the midpoint of the points 20 steps before and
	/// after it; larger means a sharper bend.
	/// </summary>
	private float[] midle;

	private int index;

	private bool bOnDotGeneratedSent = false;

	// Use this for initialization
	void Start () {
        width = SignTexture.width;
		height =SignTexture.height;
		setPoints();

		sceleting();

		getLines();

	}

	void setPoints(){
		points = new Color[width][];
		for (int x = 0; x < width; x++) {
			points[x]=new Color[height];
		}

		for(int x=0;x<width;x++)
			for(int y=0;y<height;y++){
				// GetPixel counts rows from the bottom, so reading row height-1-y puts the image's
				// top row at y 0; border cells become background whatever the pixel.
				if(SignTexture.GetPixel(x,height-1-y).grayscale<.5||x<1||x>=width-1||y<1||y>=height-1)
					points[x][y] = fone;
				else
					points[x][y] = pen;		
			}
	}

	//gui detali
	void showBlocks(){

		// Each cell maps to a 0.1-unit step centred on the grid; cubes are 90% of that so
		// neighbours stay apart.
		float dist = .1f;
		if(blocks==null){
			blocks = new GameObject[width][];
			for (int x = 0; x < width; x++) {
				blocks[x]=new GameObject[height];
			}
			for(int x=0;x<width;x++)
				for(int y=0;y<height;y++){
					blocks[x][y]=null;
				}
		}


		for(int x=0;x<width;x++)
			for(int y=0;y<height;y++){
				if(points[x][y]!=fone){
					if(blocks[x][y]==null){
						GameObject o = GameObject.CreatePrimitive(PrimitiveType.Cube);
						o.transform.position=new Vector3(( -width/2f+x)*dist,(height/2-y)*dist, 1);
						o.transform.localScale=new Vector3(dist*.9f,dist*.9f,dist*.9f);
						blocks[x][y]=o;
					}
					// Existing cubes are recoloured, not recreated, so repeated calls show changes
					// such as the cyan debug cursor.
					blocks[x][y].GetComponent<Renderer>().material.color= points[x][y];

				}
			}
	}

	//ischistka ot teney
	void sceleting(){

		// Column pass: dot holds the first stroke row of the current run, and when background
		// follows, the run's middle turns blue. Example: stroke rows 10..14 ending at row 15 mark
		// row (10+15)/2 = 12.
		for(int x=0;x<width;x++){
			int dot = -1;
			for(int y=0;y<height;y++){
				if(points[x][y]==pen&&dot ==-1){
					dot = y;
				}
				if(dot > -1&&points[x][y]==fone){
					points[x][(dot+y)/2]=blue;
					dot = -1;
				}
			}
		}

		// Tests != fone rather than == pen so cells already made blue by the column pass still
		// count as part of a horizontal run.
		for(int y=0;y<height;y++){
			int dot = -1;
			for(int x=0;x<width;x++){
				if(points[x][y]!=fone&&dot ==-1){
					dot = x;
				}
				if(dot > -1&&points[x][y]==fone){
					points[(dot+x)/2][y]=blue;
					dot = -1;
				}
			}
		}


		// A blue interior cell matching a checkPoint pattern turns gray, which counts as not blue,
		// and the counters are rewound because a removal can make an earlier neighbour match; the
		// loop ends after a sweep with no removal.
		for(int x=1;x<width-1;x++)
			for(int y=1;y<height-1;y++){
				if(points[x][y]==blue&&checkPoint(x,y)){
					points[x][y]=Color.gray;
					x=1;
					y=1;
				}
			}
	
	}
	/// <summary>
	/// True when the centre is blue and its eight neighbours fit one of the fixed blue/not-blue
	/// patterns below, e.g. no blue neighbour at all, or blue only along the bottom row. Needs 1 ≤
	/// i ≤ width-2 and 1 ≤ j ≤ height-2.
	/// </summary>
	bool checkPoint(int i,int j){
		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;

		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]==blue
			&&points[i+1][j+1]==blue)

			return true;
		
		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]==blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		
		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]==blue)

			return true;
		
		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]==blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		
		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]==blue
			&&points[i+1][j+1]!=blue)

			return true;
		
		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]==blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		
		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]==blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		

		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]==blue)

			return true;
		

		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]==blue
			&&points[i+1][j+1]==blue)

			return true;

		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]==blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		

		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]==blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		

		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		

		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]==blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]==blue
			&&points[i+1][j+1]==blue)

			return true;
		

		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]==blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		

		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]==blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]==blue
			&&points[i+1][j+1]!=blue)

			return true;
		

		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]==blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]==blue)

			return true;
		

		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]==blue
			&&points[i+1][j+1]==blue)

			return true;
		

		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]==blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		

		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]==blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]==blue)

			return true;
		

		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]==blue)

			return true;
		

		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]==blue
			&&points[i+1][j+1]==blue)

			return true;
		

		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]==blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]==blue)

			return true;
		
		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]==blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		
		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]==blue)

			return true;
		
		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]==blue
			&&points[i+1][j+1]!=blue)

			return true;
		
		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]==blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]==blue
			&&points[i+1][j+1]!=blue)

			return true;
		
		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]==blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]==blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		
		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]==blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		
		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]==blue
			&&points[i  ][j+1]==blue
			&&points[i+1][j+1]!=blue)

			return true;
		
		if(points[i-1][j-1]==blue
			&&points[i  ][j-1]!=blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]==blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]==blue
			&&points[i+1][j+1]!=blue)

			return true;
		
		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]==blue
			&&points[i+1][j-1]==blue
			&&points[i-1][j  ]==blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]!=blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]!=blue)

			return true;
		
		if(points[i-1][j-1]!=blue
			&&points[i  ][j-1]==blue
			&&points[i+1][j-1]!=blue
			&&points[i-1][j  ]!=blue
			&&points[i  ][j  ]==blue
			&&points[i+1][j  ]==blue
			&&points[i-1][j+1]!=blue
			&&points[i  ][j+1]!=blue
			&&points[i+1][j+1]==blue)

			return true;
		






		return false;
	
	}

	/// <summary>
	/// Scans column by column for the first blue cell, marks it red so the walk never returns to
	/// it, and returns (-1,-1) if none is left.
	/// </summary>
	Vector2 getFist(){
		Vector2 v2 = new Vector2(-1,-1);
		for(int x=0;x<width;x++)
			for(int y=0;y<height;y++){
				if(points[x][y]==Color.blue){
					v2.x = x;
					v2.y = y;
					points[x][y] = Color.red;
					return v2;
				}
			}

		return v2;
	}

	/// <summary>
	/// Searches squares of half-size k from 1 to width/10 - 1 around p (1..19 for a 200-pixel
	/// texture); below width 20 nothing is searched. Every blue cell in the square turns red and s
	/// ends as the last in scan order, so nearby branches are consumed in one step.
	/// </summary>
	bool getNext(Vector2 p, out Vector2 s){
		bool b = false;
		s.x = -1;
		s.y = -1;

		int r = width/10;
		for(int k=1;k<r;k++){
			for(int i=-k;i<=k;i++)
				for(int j=-k;j<=k;j++){
					if(p.x + i >0&&p.x + i <width
						&&p.y + j >0&&p.y + j <height
						&&points[(int)(p.x + i)][(int)(p.y + j)]==blue
					){
						s.x = p.x + i;
						s.y = p.y + j;
						points[(int)(p.x + i)][(int)(p.y + j)] = Color.red;
						b = true;

					}
				}
			if(b)
				return true;
		}
		return false;

	}

	void getLines(){
		lines = new List<Vector2>();

		temp = new List<Vector2>();
		temp.Add(getFist());
		lines.Add(temp[0]);
		// Chains getNext from the newest path point until no blue cell is within reach.
		while (true) {
			Vector2 v;
			if(getNext(temp[temp.Count-1],out v)){
				temp.Add(v);
			}else{
				break;
			}
		}

		// Only indices with a full window of space points on both sides are measured, so a path of
		// 40 points or fewer yields no bends and the clamps on r and l never change them.
		int space = 20;

		int r;
		int l;
		float max_dist = 0;
		midle = new float[temp.Count];
		for (int i = space; i < temp.Count-space; i++) {
			r = i-space;
			l = i+space;
			if(r<0)
				r=0;
			if(l>temp.Count-1)
				l=temp.Count-1;

			midle[i] = Vector2.Distance(temp[i],(temp[r]+temp[l])/2f);

			if(max_dist<midle[i])
				max_dist=midle[i];
		}
		int dot = -1;
		int counter = 0;
		// A bend is a run of indices whose deviation exceeds 30% of the largest. When a run of at
		// least four ends, its middle is added and i jumps by space. Example: a run from 50 ending
		// at 58 has counter 8, adds temp[54] and resumes at 79. A run still open at the end adds
		// nothing.
		for (int i = space; i < temp.Count-space; i++) {
			if(midle[i]>max_dist*0.3f){

				if(dot==-1){
					dot = i;
					counter = 0;
				}
			counter++;
			}else{
				if(dot>-1){
					if(counter>3){
					lines.Add(temp[(dot+i)/2]);
						i+=space;
					}
					dot=-1;
				}
			}
		}

		// Integer width/10 threshold; a closed outline ending near its start gets no duplicate
		// point.
		if(Vector2.Distance(temp[0],temp[temp.Count-1])>width/10)
			lines.Add(temp[temp.Count-1]);


		// Would insert newPoints evenly spaced points between consecutive key points, wrapping
		// from the last to the first; oldPoints is the stride of an original point in the growing
		// list (newPoints 2 puts point i at index 3i). At 0 the inner loop never runs.
		int newPoints = 0;
		int oldPoints = newPoints+1;
		int clenght = lines.Count;
		for (int i = 0; i < clenght; i++) {
			int x0 = i*oldPoints;
			int x1 = x0 + 1;
			if(x1>=lines.Count)
				x1 = 0;

			Vector3 p0 = lines[x0];
			Vector3 p1 = lines[x1];

			float dist = (p1-p0).magnitude/(newPoints+1);

			for (int j = 0; j < newPoints; j++) {
				lines.Insert(i*oldPoints + 1 + j, p0+dist*(j+1)*((p1-p0).normalized));
			}
		}
	}



	/// <summary>
	/// Yellow sphere per key point, using the same centred, y-flipped 0.1-unit mapping as
	/// showBlocks.
	/// </summary>
	void drawLines(){
		foreach (Vector2 v  in lines) {
			GameObject g = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			g.name ="MgConnectTheDots_spehere";
			g.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			g.transform.position = new Vector3((-width/2f+v.x)*0.1f,(height/2f-v.y)*0.1f,1);
			g.GetComponent<Renderer>().material.color = Color.yellow;
		}
	}
	

	// Update is called once per frame
	void Update () {
        // lines is built in Start, so the notification goes out on the first Update.
        if ((lines != null) && (!bOnDotGeneratedSent))
        {
            NotificationService<object>.Notify("OnDotGenerated", null);
            bOnDotGeneratedSent = true;
        }

        // Each click paints the next path cell cyan, wraps after the last and redraws the cubes.
        if (debug&&Input.GetMouseButtonDown(0)) {
			points[(int)temp[index].x][(int)temp[index].y] = Color.cyan;
			index++;
			if(index >= temp.Count)
				index = 0;
			showBlocks();
		}
	}

	void OnDestroy()
	{
		if(SignTexture != null)
			SignTexture = null;
	}
}
