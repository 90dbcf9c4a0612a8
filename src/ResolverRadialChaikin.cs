/*
 * Smooths a polyline in two stages: points closer than simplifyTolerance to the last kept point
 * are dropped, then Chaikin corner cutting runs iterations times. The static settings apply to
 * every instance, while tmp is this instance's scratch list reused across calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResolverRadialChaikin {

	public static int iterations = 2;
	public static float simplifyTolerance = 35;
	
	private List<Vector2> tmp = new List<Vector2>();

	public void resolve(List<Vector2> input, List<Vector2> output) {
		output.Clear();
		// Two or fewer points are copied unchanged.
		if(input.Count <= 2) {
			output.AddRange(input);
			return;
		}
		
		if(simplifyTolerance > 0 && input.Count > 3) {
			// Distances are compared squared, so a tolerance of 35 becomes 1225.
			simplify(input, simplifyTolerance*simplifyTolerance, tmp);
			input = tmp;
		}
		
		if(iterations <= 0) {
			output.AddRange(input);
		}else if(iterations == 1) {
			smooth(input, output);
		}else {
			int iter = iterations;
			while(iter-- > 0) {
				smooth(input, output);
				tmp.Clear();
				tmp.AddRange(output);
				// The next pass reads the last result from its copy in tmp; output keeps it.
				input = tmp;
			}
		}
	}

	public static void smooth(List<Vector2> input, List<Vector2> output) {
		output.Clear();
		output.Add(input[0]);
		// Each segment yields points at one quarter and three quarters along it, and both
		// endpoints are kept, so n points become 2n: (0,0),(4,0) gives (0,0),(1,0),(3,0),(4,0).
		for(int i = 0; i < input.Count-1; i++) {
			var p0 = input[i];
			var p1 = input[i+1];
			Vector2 Q = new Vector2(0.75f * p0.x + 0.25f * p1.x, 0.75f * p0.y + 0.25f * p1.y);
			Vector2 R = new Vector2(0.25f * p0.x + 0.75f * p1.x, 0.25f * p0.y + 0.75f * p1.y);
			output.Add(Q);
			output.Add(R);
			
		}
		output.Add(input[input.Count-1]);
	}

	public static void simplify(List<Vector2> points, float sqTolerance, List<Vector2> outList) {
		int len = points.Count;
		Vector2 point;
		point = new Vector2();
		Vector2 prevPoint = points[0];
		outList.Clear();
		outList.Add(prevPoint);
	  
		for(int i = 1; i < len; i++) {
			point = points[i];
			if (distSq(point, prevPoint) > sqTolerance) {
				outList.Add(point);
				prevPoint = point;
			}
		}
	  
		// Re-adds the last input point if it was dropped, so the endpoint survives.
		if(prevPoint != point) {
			outList.Add(point);
		}
	}
	
	public static float distSq(Vector2 p1, Vector2 p2) {
		float dx = p1.x - p2.x,
			dy = p1.y - p2.y;
		return dx * dx + dy * dy;
	}
}
