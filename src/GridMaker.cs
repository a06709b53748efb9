/*
 * Builds a flat square grid mesh on the XZ plane, in edit mode as well as play mode, whenever
 * Click is ticked in the Inspector. Generate fills the MeshFilter with resolution×resolution quads
 * spanning xSize; RebuildGrid then gives the same mesh to the MeshCollider and shifts the object
 * left by half its width.
 */
using UnityEngine;


[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class GridMaker : MonoBehaviour
{
    //CREATING A LEVEL GRID

    public int xSize, ySize;
    private Mesh mesh;
    private Vector3[] vertices;
    public float uvScale = 4f;
    public int resolution = 25;
    public bool Click;

    void RebuildGrid()
    {
        Generate();
        GetComponent<MeshCollider>().sharedMesh = mesh;
        Vector3 holdPos = transform.position;
        // Integer division: xSize 25 gives x = -12, not -12.5.
        holdPos.x = - (xSize / 2);
        transform.position = holdPos;
    }

    void Generate()
    {
        GetComponent<MeshFilter>().mesh = mesh = new Mesh();
        mesh.name = "Procedural Grid";

        vertices = new Vector3[(resolution + 1) * (resolution + 1)];
        Vector2[] uv = new Vector2[vertices.Length];
        Vector4[] tangents = new Vector4[vertices.Length];
        Vector4 tangent = new Vector4(1f, 0f, 0f, -1f);
        for (int i = 0, y = 0; y <= resolution; y++) {
            for (int x = 0; x <= resolution; x++, i++) {
                // Both axes use xSize, so the grid is square; with xSize 50 and resolution 25,
                // vertices are 2 units apart.
                vertices[i] = new Vector3(((float)xSize / resolution) * x, 0, ((float)xSize / resolution) * y);
                // u runs up to ySize/xSize·uvScale and v up to uvScale, so the texture repeats in
                // that aspect ratio across the square.
                uv[i] = new Vector2 (((float)ySize / xSize) * uvScale / resolution * x, uvScale / resolution * y);
                tangents[i] = tangent;
            }
        }
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.tangents = tangents;



        int[] triangles = new int[resolution * resolution * 6];
        for (int ti = 0, vi = 0, y = 0; y < resolution; y++, vi++) {
            for (int x = 0; x < resolution; x++, ti += 6, vi++) {
                // Each quad gives triangles (vi, vi+r+1, vi+1) and (vi+1, vi+r+1, vi+r+2) with r =
                // resolution; the outer vi++ skips each row's last vertex, which starts no quad.
                triangles[ti] = vi;
                triangles[ti + 3] = triangles[ti + 2] = vi + 1;
                triangles[ti + 4] = triangles[ti + 1] = vi + resolution + 1;
                triangles[ti + 5] = vi + resolution + 2;
            }
        }
        mesh.triangles = triangles;


        mesh.RecalculateNormals();
    }

    void Update()
    {
        //DEBUGGING PURPOSE, I AM LAZY
        if (Click)
        {
            Click = false;
            RebuildGrid();
        }
    }
}
