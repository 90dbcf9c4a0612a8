using System.Collections.Generic;
using UnityEngine;
using System.Linq;

//usage: create a Triangulator with the polygon's points (ie: var triangulator = new Triangulator(points))
//Triangulate - call triangulator.Triangulate() returns an array of vertices indexes to use to generate triangles then use mesh.triangles to
//the generated traingles
//Example: 
//Triangulator triangulator = new Triangulator(newVertices);
//int[] indices = triangulator.Triangulate();
//mesh.triangles = indices;
public class Triangulator
{
	private List<Vector2> m_points = new List<Vector2> ();
	//initialize the Triangulator
	//points - An array of Vector2 of the source points for the polygon to be triangulated
	public Triangulator (Vector2[] points)
	{
		m_points = new List<Vector2> (points);
	}
	//return an array of indices into the points list that the Triangulator was initialized with that defines the triangles of the triangulated polygon.
	//use the return value as an int[] to define the triangles
	public int[] Triangulate ()
	{
		List<int> indices = new List<int> ();

		int n = m_points.Count;
		if (n < 3)
			return indices.ToArray ();

		int[] V = new int[n];
		// Orders the working index list so the polygon is always walked with positive signed area,
		// which Snip's convexity test expects.
		if (Area () > 0) {
			for (int v = 0; v < n; v++)
				V [v] = v;
		} else {
			for (int v = 0; v < n; v++)
				V [v] = (n - 1) - v;
		}

		int nv = n;

		// Each full pass without clipping an ear burns one count; after 2 * nv misses the polygon
		// is treated as degenerate and the triangles found so far are returned.
		int count = 2 * nv;   /* error detection */
		int m = 0;
		int v1 = nv - 1;
		while (nv > 2) {
			count--;
			if (count < 0)
				return indices.ToArray ();
	

			// u, v1 and w are three consecutive positions in V, wrapping to 0 past the end.
			int u = v1;
			if (nv <= u)
				u = 0;     /* previous */
			v1 = u + 1;
			if (nv <= v1)
				v1 = 0;    /* new v    */
			int w = v1 + 1;
			if (nv <= w)
				w = 0;     /* next     */
			if (Snip (u, v1, w, nv, V)) {
				int a, b, c, s, t;
				a = V [u];
				b = V [v1];
				c = V [w];
				indices.Add (a);
				indices.Add (b);
				indices.Add (c);
				m++;
				// Removes the clipped ear tip from V by shifting the remaining entries down one
				// slot.
				for (s = v1, t = v1 + 1; t < nv; s++, t++)
					V [s] = V [t];
				nv--;
				// A successful clip resets the failure budget for the smaller polygon.
				count = 2 * nv;
			}
		}

		// Reversing flips the winding of every emitted triangle.
		indices.Reverse ();
		return indices.ToArray ();
	}
	//calculate area of the contour defined by points
	private float Area ()
	{
		int n = m_points.Count;
		float A = 0f;
		int q = n - 1;
		for (int p = 0; p < n; q = p++) {
			Vector2 pval = m_points [p];
			Vector2 qval = m_points [q];
			A += qval.x * pval.y - pval.x * qval.y;
		}
		return (A * 0.5f);
	}

	//check if u,v,w contains a point of points
	//u - index of first of three vertices of a triangle defined in clockwise winding
	//v - index of second of three vertices of a triangle defined in clockwise
	//w - index of third of three vertices of a triangle defined in clockwise
	//n - count of vertices contained in points
	//V - indices defined as a source triangle for triangulated trianglees
	private bool Snip (int u, int v, int w, int n, int[] V)
	{
		int p;
		Vector2 A = m_points [V [u]];
		Vector2 B = m_points [V [v]];
		Vector2 C = m_points [V [w]];
		// Rejects ears whose corner is reflex or collinear (cross product not above Epsilon), so
		// only convex corners are clipped.
		if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
			return false;
		// An ear is valid only if no other remaining vertex lies inside or on its triangle.
		for (p = 0; p < n; p++) {
			if ((p == u) || (p == v) || (p == w))
				continue;
			Vector2 P = m_points [V [p]];
			if (InsideTriangle (A, B, C, P))
				return false;
		}
		return true;
	}
	private bool InsideTriangle (Vector2 A, Vector2 B, Vector2 C, Vector2 P)
	{
		float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
		float cCROSSap, bCROSScp, aCROSSbp;

		ax = C.x - B.x;
		ay = C.y - B.y;
		bx = A.x - C.x;
		by = A.y - C.y;
		cx = B.x - A.x;
		cy = B.y - A.y;
		apx = P.x - A.x;
		apy = P.y - A.y;
		bpx = P.x - B.x;
		bpy = P.y - B.y;
		cpx = P.x - C.x;
		cpy = P.y - C.y;

		aCROSSbp = ax * bpy - ay * bpx;
		cCROSSap = cx * apy - cy * apx;
		bCROSScp = bx * cpy - by * cpx;

		// All three edge cross products non-negative means P is inside or on the boundary of the
		// positively wound triangle.
		return ((aCROSSbp >= 0f) && (bCROSScp >= 0f) && (cCROSSap >= 0f));
	}
}
