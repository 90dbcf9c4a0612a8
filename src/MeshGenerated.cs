/*
 * Turns a stroke, given as a list of 2D points, into a tapered ribbon mesh and an edge collider on
 * a separate "Trail" object that Start creates, so Start must run before GenerateAndUpdate. Each
 * GenerateAndUpdate call clears the buffers. It then lets generate lay one side of the ribbon
 * forward and generateRev lay the other side back, both appending to the static vertex and UV
 * lists and to the index list. destripifyIndices then turns that strip into triangles, and the
 * collider gets the stroke's inner points or is parked far away.
 */
using UnityEngine;
using System.Collections.Generic;


public class MeshGenerated : MonoBehaviour {

	public float thickness = 30f;
	public float endcap = 8.5f;
	public static int batchSize;
	public Color color = Color.white;
	private Vector2 perp;
	private Vector3[] newVertices;
	private Vector2[] newUV;
	private int[] newTriangles;
	private List<Vector2> vectors;
	private Mesh mesh;
	public Material trailMaterial;
	private LineRenderer lr;
	private EdgeCollider2D collider;
	private MeshRenderer renderer;
	private Texture2D tex;
	
	/// <summary>
	/// These lists are shared by every MeshGenerated instance; GenerateAndUpdate clears them before
	/// each rebuild, so they hold only the latest stroke.
	/// </summary>
	public static List<Vector2> texcoord = new List<Vector2>();
	public static List<Vector3> tristrip = new List<Vector3>();
	public static List<Vector2> tristrip2d = new List<Vector2>();
	// Use this for initialization
	void Start () {
		lr = GetComponent<LineRenderer>();

		// The trail has its own object at the world origin, so stroke points serve as world
		// coordinates for both the mesh and the collider.
		GameObject trail = new GameObject("Trail", typeof(MeshRenderer), typeof(MeshFilter), typeof(EdgeCollider2D));
		renderer = trail.GetComponent<MeshRenderer>();
		
		
		MeshFilter filter = (MeshFilter) trail.GetComponent(typeof(MeshFilter));
		mesh = new Mesh();
		filter.mesh = mesh;
		
		trail.GetComponent<Renderer>().material = trailMaterial;
		
		trail.transform.position = new Vector3(0, 0, 0);
		trail.layer = GameConstants.LAYER_SWORD;
		
		vectors = new List<Vector2>();
		
		for(int i = 0;i < 100;i++)
			vectors.Add(new Vector2(i*3, i));
		
		float height = 10;
		float width = 10;
		
		collider = trail.GetComponent<EdgeCollider2D>();
		
		renderer = trail.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
	}
	
	public void EnableColliderPath()
	{
		// A solid edge makes bodies collide with the stroke; DisableColliderPath turns it back
		// into a trigger that only reports overlaps.
		collider.isTrigger = false;			
	}
	
	public void DisableColliderPath()
	{
		collider.isTrigger = true;			
	}
	
	/// <summary>
	/// Gets each vertex's tristrip position in order, so it runs 0, 1, 2, ... and destripifyIndices
	/// only needs its length.
	/// </summary>
	private List<int> indices = new List<int>();
	private int values = 10;
	/// <summary>
	/// Appends one side of the ribbon: a start vertex, then an offset vertex plus the point itself
	/// for each inner point, then an end vertex, with one UV per vertex. The offset is
	/// thickness*i/Count/2 times mult, so with 10 points and thickness 30, point 5 sits 7.5 units
	/// off the line. Returns the number of vertices added, 2*Count-2 (18 for 10 points).
	/// </summary>
	int generate(List<Vector2> input, int mult){
		
		int stripCount = tristrip.Count;
		
		if(endcap > 0)
		{
			// With an end cap, the first vertex is pushed back past the first point, away from the
			// second, by endcap times that segment.
			Vector2 a = input[0];
			Vector2 b = input[1];
			perp.Set(a.x, a.y);
			perp.x -= b.x;
			perp.y -= b.y;
			perp *= endcap;
			indices.Add(tristrip.Count);
			tristrip.Add(new Vector3 (a.x+perp.x, a.y+perp.y, 0));
		}else{
			indices.Add(tristrip.Count);
			tristrip.Add(new Vector3 (input[0].x, input[0].y, 0));
		}
		texcoord.Add(new Vector2(0,0));
		for(int i=1;i<input.Count-1;++i){ 
			Vector2 a = input[i];
			Vector2 b = input[i+1];
			perp.Set(a.x, a.y);
			perp.x -= b.x;
			perp.y -= b.y;
			perp.Normalize();
			perp.Set(-perp.y, perp.x);
			
			float thicknessAdjust = thickness * ((float)i/(float)input.Count);
			perp *= thicknessAdjust/2f;
			perp *= mult;
			indices.Add(tristrip.Count);
			indices.Add(tristrip.Count+1);
			tristrip.Add(new Vector3 (a.x+perp.x, a.y+perp.y, 0));
			tristrip.Add(new Vector3 (a.x, a.y, 0));
			texcoord.Add(new Vector2(0, 0.5f));
			texcoord.Add(new Vector2(1, 0.5f));
		}

		if(endcap > 0)
		{
			Vector2 a = input[input.Count-2];
			Vector2 b = input[input.Count-1];

			perp.Set(b.x, b.y);
			perp.x -= a.x;
			perp.y -= a.y;
			perp*=endcap;
			indices.Add(tristrip.Count);
			tristrip.Add(new Vector3 (b.x+perp.x, b.y+perp.y, 0));
		} else {
			indices.Add(tristrip.Count);
			tristrip.Add(new Vector3 (input[input.Count-1].x, input[input.Count-1].y, 0));
		}
		texcoord.Add(new Vector2(0,0));
		
		int tristripCount = tristrip.Count - stripCount;
		return tristripCount;
	}

	
	/// <summary>
	/// Walks from the last point back to the third, then adds the start cap, so the strip returns
	/// toward its beginning; mult -1 puts the offsets on the other side of the line. For 10 points
	/// it adds 2 caps plus 7 pairs, 16 vertices.
	/// </summary>
	int generateRev(List<Vector2> input, int mult){
		
		int stripCount = tristrip.Count;
		if(endcap > 0)
		{
			Vector2 a = input[input.Count-2];
			Vector2 b = input[input.Count-1];

			perp.Set(b.x, b.y);
			perp.x -= a.x;
			perp.y -= a.y;
			perp*=endcap;
			indices.Add(tristrip.Count);
			tristrip.Add(new Vector3 (b.x+perp.x, b.y+perp.y, 0));
		} else {
			indices.Add(tristrip.Count);
			tristrip.Add(new Vector3 (input[input.Count-1].x, input[input.Count-1].y, 0));
		}
		texcoord.Add(new Vector2(0,0));
		for(int i=input.Count-2;i>1;--i){
			Vector2 a = input[i];
			Vector2 b = input[i+1];
			perp.Set(a.x, a.y);
			perp.x -= b.x;
			perp.y -= b.y;
			perp.Normalize();
			perp.Set(-perp.y, perp.x);
			float thicknessAdjust = thickness * ((float)i/(float)input.Count);
			perp *= thicknessAdjust/2f;
			perp *= mult;
			indices.Add(tristrip.Count);
			indices.Add(tristrip.Count+1);
			tristrip.Add(new Vector3 (a.x+perp.x, a.y+perp.y, 0));
			texcoord.Add(new Vector3(0.5f, 1));
			tristrip.Add(new Vector3 (a.x, a.y, 0));
			texcoord.Add(new Vector3(1, 0));
		}

		if(endcap > 0)
		{
			Vector2 a = input[0];
			Vector2 b = input[1];
			perp.Set(a.x, a.y);
			perp.x -= b.x;
			perp.y -= b.y;
			perp*=endcap;
			indices.Add(tristrip.Count);
			tristrip.Add(new Vector3 (a.x+perp.x, a.y+perp.y, 0));
		} else {
			indices.Add(tristrip.Count);
			tristrip.Add(new Vector3 (input[0].x, input[0].y, 0));
		}
		texcoord.Add(new Vector2(0,0));
		

		int tristripCount = tristrip.Count - stripCount;
		return tristripCount;
	}

	// Update is called once per frame
	void Update () {
	}
	
	public void GenerateAndUpdate(List<Vector2> vs)
	{
		vectors = vs;
		tristrip.Clear();
		texcoord.Clear();
		indices.Clear();
		if (vs.Count < 2)
		{
			// Clears the old trail and parks the collider far off-screen so a stroke that is too
			// short cannot hit anything.
			mesh.Clear ();
			OutOfBounds();
			return;
		}
		generate(vectors, 1);

		generateRev(vectors, -1);
		
		// Handle collider
		Vector2[] points = new Vector2[0];
		int cnt = 0;

		if(tristrip.Count > 0)
		{
			if(vectors.Count >= 3)
			{
				// The loop below takes points Count-3 down to 1, filling this array in reverse: 6
				// points give 3, 2, 1. The first point and the last two are left out, so the
				// collider is set only for strokes of 5 or more points.
				points = new Vector2[vectors.Count-3];
			}
			else
				OutOfBounds();

			// Add to array
			for(int i = vectors.Count-1;i > 0;i--)
				if(i < vectors.Count-2 && i > 0)
				{
					points[cnt] = new Vector3(vectors[i].x, vectors[i].y, 0); 
					cnt++;
				}	
		}
		else
			OutOfBounds();
		
		// Check on trail size
		if(points.Length >= 2)
			collider.points = points; 
		else
			OutOfBounds();
		
		int[] triangles = new int[(((tristrip.Count/2)-1)*6)];
		
		tristrip2d.Clear();
		// Triangle by triangle
		if(tristrip.Count > 0)
			for(int i = 0;i < tristrip.Count;i++)
		{
			tristrip2d.Add(new Vector2(tristrip[i].x, tristrip[i].y));
		}
		
		Vector3[] tristrip2dFinal = new Vector3[tristrip2d.Count];
		for(int i = 0;i < tristrip2dFinal.Length;i++)
		{
			tristrip2dFinal[i] = new Vector3(tristrip2d[i].x, tristrip2d[i].y, 0);
		}
		
		Vector2[] vectors2D = new Vector2[tristrip2dFinal.Length];
		for(int i = 0;i < vectors2D.Length;i++)
		{
			vectors2D[i] = new Vector2(tristrip2dFinal[i].x, tristrip2dFinal[i].z);
		}

		if (tristrip.Count > 0){
			// Clearing drops the old triangles first, so a vertex array shorter than the last one
			// leaves no indices pointing past its end.
			mesh.Clear ();
			mesh.vertices = tristrip.ToArray ();
			mesh.uv = texcoord.ToArray();
		}
		
		for(int i = 0;i < tristrip.Count/2;i++)
		{
			int vertexBase = i*2;
			
			if(i > 0)
			{
				int baseTriangle = (i-1)*6;
				
				triangles[baseTriangle] = vertexBase-2;
				triangles[(baseTriangle+1)] = vertexBase-1;
				triangles[(baseTriangle+2)] = vertexBase+1;
				triangles[(baseTriangle+3)] = vertexBase-2;
				triangles[(baseTriangle+4)] = vertexBase+1;
				triangles[(baseTriangle+5)] = vertexBase;
			}
		}
		if (tristrip.Count > 0) {
			// These are the same vertices with z set to 0; texcoord holds one entry per vertex, so
			// the UV count matches.
			mesh.vertices = tristrip2dFinal;
			mesh.uv = texcoord.ToArray();
			mesh.SetTriangles(destripifyIndices(indices.ToArray()), 0);
		}
		

	}

	void OutOfBounds()
	{
		// An edge collider needs at least two points; two identical ones give it a zero-length
		// edge.
		collider.points = new Vector2[2]{new Vector2(10000, 10000), new Vector2(10000, 10000)};
	}


	/// <summary>
	/// Converts a strip of N vertices into N-2 triangles of three consecutive vertices; odd
	/// triangles swap their last two corners so all keep one winding. For 5 vertices this gives
	/// (0,1,2), (1,3,2), (2,3,4). Fewer than 3 vertices give an empty array.
	/// </summary>
	private static int[] destripifyIndices(int[] indices)
	{
		int length = Mathf.Max(indices.Length-2, 0);
		int[] triangles = new int[length*3];
		
		for (int i = 0; i < length; i++)
		{
			bool isOdd = (i % 2 == 1);
			int triangleIndex = i*3;
			if (isOdd)
			{
				triangles[triangleIndex+0] = i;
				triangles[triangleIndex+1] = i+2;
				triangles[triangleIndex+2] = i+1;
			}
			else
			{
				triangles[triangleIndex+0] = i;
				triangles[triangleIndex+1] = i+1;
				triangles[triangleIndex+2] = i+2;
			}
		}
		return triangles;    
	}

}
