/*
 * Builds a flat textured mesh from one row of AnimationMeshData.pointPos and reveals it over time.
 * After startdelay seconds, mode 0 adds one strip edge per unit of speed-scaled time, sliding the
 * newest edge out from the previous one and moving kirakira to its midpoint, while mode 1 builds
 * the whole mesh in one frame. Both modes fade the object in with iTween, and mode 1 can fade it
 * out again through OnCompleteHandler. When it is finished, tolatTime is parked at 9999 so Update
 * stops rebuilding.
 */
using UnityEngine;


public class AnimationMesh : MonoBehaviour {

	public float speed = 2f;
	public float startdelay = 2f;
	
	public int mode;

	public float imgWidth;
	public float imgHeight;

	public int index;

	public GameObject kirakira;

	public float fadeOut;

	private Vector3[] newVertices;
	private Vector2[] newUV;
	private int[] newTriangles;
	
	private Mesh mesh;

	private float tolatTime;
	// Use this for initialization
	void Start () {
		// There is one vertex per x,y pair and six indices for each quad between consecutive
		// edges; a 20-value row gives 10 vertices and (5-1)*6 = 24 indices.
		newVertices = new Vector3[AnimationMeshData.pointPos[index].Length / 2];
		newUV = new Vector2[AnimationMeshData.pointPos[index].Length / 2];
		newTriangles = new int[((AnimationMeshData.pointPos[index].Length / 4) -1) * 6];
		
		mesh = gameObject.GetComponent<MeshFilter>().mesh;
		
		// Starting below zero makes Update count through the delay before anything is drawn.
		tolatTime = -startdelay;
	}
	
	// Update is called once per frame
	void Update () {
		int[][] pointPos = AnimationMeshData.pointPos;

		//時間計測
		if (tolatTime < 0) {
            // The delay runs in plain seconds; only the time past zero is scaled by speed.
            tolatTime += Time.deltaTime;
            if (0 < tolatTime)
            {
                tolatTime *= speed;
            }
            else return;
        }
		else tolatTime += Time.deltaTime * speed;
		
		// nowNum is 2*floor(t)+1; at t=2.4 it is 5, so the pairs at i=0, 2 and 4 are drawn.
		int nowNum = (int)tolatTime;
		
		//速さ
		nowNum = nowNum * 2 + 1;
		
		// 9999 marks the mesh as finished; returning before mesh.Clear keeps the last mesh on
		// screen.
		if (9999 <= tolatTime) return;

		mesh.Clear();

		if (mode == 0) {
			for (int i = 0; i < nowNum && i < (pointPos[index].Length / 2); i+=2) {

				// Source y grows downward, so it is negated; both axes are shifted so the image
				// centre becomes the origin.
				float x1 = pointPos[index][i / 2 * 4] - imgWidth / 2;
				float y1 = -pointPos[index][i / 2 * 4 + 1] + imgHeight / 2;
				
				float x2 = pointPos[index][i / 2 * 4 + 2] - imgWidth / 2;
				float y2 = -pointPos[index][i / 2 * 4 + 2 + 1] + imgHeight / 2;


				// Only the leading edge is interpolated, by the fractional part of t because
				// (nowNum-1)/2 equals floor(t). At t=2.4 edge 2 sits 0.4 of the way from edge 1,
				// and at i=0 (i-1)/2 truncates to 0, so the first edge stays in place.
				if (nowNum - 2 <= i) {
					x1 = (pointPos[index][i / 2 * 4] - imgWidth / 2 - (pointPos[index][(i - 1) / 2 * 4] - imgWidth / 2)) * (tolatTime - (nowNum - 1) / 2) + pointPos[index][(i - 1) / 2 * 4] - imgWidth / 2;
					y1 = (-pointPos[index][i / 2 * 4 + 1] + imgHeight / 2 - (-pointPos[index][(i - 1) / 2 * 4 + 1] + imgHeight / 2)) * (tolatTime - (nowNum - 1) / 2) - pointPos[index][(i - 1) / 2 * 4 + 1] + imgHeight / 2;
                    x2 = (pointPos[index][i / 2 * 4 + 2] - imgWidth / 2 - (pointPos[index][(i - 1) / 2 * 4 + 2] - imgWidth / 2)) * (tolatTime - (nowNum - 1) / 2) + pointPos[index][(i - 1) / 2 * 4 + 2] - imgWidth / 2;
					y2 = (-pointPos[index][i / 2 * 4 + 2 + 1] + imgHeight / 2 - (-pointPos[index][(i - 1) / 2 * 4 + 2 + 1] + imgHeight / 2)) * (tolatTime - (nowNum - 1) / 2) - pointPos[index][(i - 1)/ 2 * 4 + 2 + 1] + imgHeight / 2;

					if (kirakira != null) {
						// Averaging the two ends and dividing by 100 gives the division by 200.
						kirakira.transform.localPosition = new Vector3((x1 + x2) / 200+ gameObject.transform.localPosition.x, (y1 + y2) / 200 + gameObject.transform.localPosition.y, -5);
					}
				}
								
				newVertices[i] = new Vector3(x1 / 100, y1 / 100, 0);
				newVertices[i+1] = new Vector3(x2 / 100, y2 / 100, 0);
				
				// This maps back to pixel/imgWidth and (imgHeight - y)/imgHeight, so a source y of
				// 0 becomes v=1.
				newUV[i] = new Vector2((imgWidth / 2 + x1) / imgWidth, (imgHeight / 2 + y1) / imgHeight);
				newUV[i+1] = new Vector2((imgWidth / 2 + x2) / imgWidth, (imgHeight / 2 + y2) / imgHeight);

				// The quad between edges i/i+1 and i+2/i+3 is added only once the next edge is
				// placed, so the moving edge never has triangles ahead of it.
				if (i < nowNum - 2 && i < (pointPos[index].Length / 2) - 2) {

					newTriangles[i / 2 * 6] = i;
					newTriangles[i / 2 * 6 + 1] = i + 3;
					newTriangles[i / 2 * 6 + 2] = i + 1;
					
					newTriangles[i / 2 * 6 + 3] = i;
					newTriangles[i / 2 * 6 + 4] = i + 2;
					newTriangles[i / 2 * 6 + 5] = i + 3;
				}
			}

			// Once nowNum passes the vertex count, every edge is drawn, and the parked time makes
			// the next Update return early.
			if ((pointPos[index].Length / 2) < nowNum) {
				tolatTime = 9999;
			}
						
			iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f));
			
		}
		else if (mode == 1) {

			for (int i = 0; i < (pointPos[index].Length / 2); i+=2) {
				
				float x1 = pointPos[index][i / 2 * 4] - imgWidth / 2;
				float y1 = -pointPos[index][i / 2 * 4 + 1] + imgHeight / 2;
				
				float x2 = pointPos[index][i / 2 * 4 + 2] - imgWidth / 2;
				float y2 = -pointPos[index][i / 2 * 4 + 2 + 1] + imgHeight / 2;
				
				newVertices[i] = new Vector3(x1 / 100, y1 / 100, 0);
				newVertices[i+1] = new Vector3(x2 / 100, y2 / 100, 0);
				
				newUV[i] = new Vector2((imgWidth / 2 + x1) / imgWidth, (imgHeight / 2 + y1) / imgHeight);
				newUV[i+1] = new Vector2((imgWidth / 2 + x2) / imgWidth, (imgHeight / 2 + y2) / imgHeight);
				
				if (i < (pointPos[index].Length / 2) - 2) {
					
					newTriangles[i / 2 * 6] = i;
					newTriangles[i / 2 * 6 + 1] = i + 3;
					newTriangles[i / 2 * 6 + 2] = i + 1;
					
					newTriangles[i / 2 * 6 + 3] = i;
					newTriangles[i / 2 * 6 + 4] = i + 2;
					newTriangles[i / 2 * 6 + 5] = i + 3;
				}
			}

			if (kirakira != null) {

				kirakira.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -5);
			}
			
			if (0 < fadeOut) {
				// In this mode speed is used as the fade duration in seconds.
				iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "easetype", iTween.EaseType.easeOutQuad, "time", speed, "oncomplete", "OnCompleteHandler", "oncompletetarget", gameObject));
                Debug.Log("fadeOut " + fadeOut);
            }
			else {
				iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "easetype", iTween.EaseType.easeOutQuad, "time", speed));
			}
			// Parking the time here means mode 1 builds its mesh only once.
			tolatTime = 9999;
		}
		
		// Vertices and UVs are assigned before triangles, so the indices always refer to the new
		// arrays.
		mesh.vertices = newVertices;
		mesh.uv = newUV;
		mesh.triangles = newTriangles;
	}

	/// <summary>
	/// iTween calls this by name when the fade-in ends; it fades alpha to 0 over fadeOut seconds.
	/// </summary>
	void OnCompleteHandler() {
		if (0 < fadeOut) {
            iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "easetype", iTween.EaseType.easeOutQuad, "time", fadeOut));
		}
	}
}
