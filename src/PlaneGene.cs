/*
 * Builds an xSize×ySize grid mesh in the XY plane with unit spacing and 0..1 UVs when the object
 * awakes, and draws a sphere at each vertex as a gizmo. Gizmos appear only once Awake has filled
 * vertices.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class PlaneGene : MonoBehaviour
{
    Vector3[] vertices;
    Mesh mesh;

    [SerializeField]
    private int xSize = 5, ySize = 5;
    [SerializeField]
    bool click;

    private void Awake()
    {
        vertices = new Vector3[(xSize + 1) * (ySize + 1)];
        Generate();
    }
    
    private void Update()
    {
        if(click)
        {
            click = false;
        }
    }
    
    private void Generate()
    {
        GetComponent<MeshFilter>().mesh = mesh = new Mesh();
        mesh.name = "Procedural Grid";
        // (xSize+1)·(ySize+1) vertices: the default 5×5 gives 36 vertices and 25 quads.
        vertices = new Vector3[(xSize + 1) * (ySize + 1)];
        Vector2[] uv = new Vector2[vertices.Length];
        Vector4[] tangents = new Vector4[vertices.Length];
        Vector4 tangent = new Vector4(1f, 0f, 0f, -1f);
        for (int i = 0, y = 0; y <= ySize; y++)
        {
            for (int x = 0; x <= xSize; x++, i++)
            {
                vertices[i] = new Vector3(x, y);
                uv[i] = new Vector2((float)x / xSize, (float)y / ySize);
                tangents[i] = tangent;
            }
        }
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.tangents = tangents;

        int[] triangles = new int[xSize * ySize * 6];
        for (int ti = 0, vi = 0, y = 0; y < ySize; y++, vi++)
        {
            for (int x = 0; x < xSize; x++, ti += 6, vi++)
            {
                // Row-major quads: triangles (vi, vi+xSize+1, vi+1) and (vi+1, vi+xSize+1,
                // vi+xSize+2); the outer vi++ skips each row's last vertex.
                triangles[ti] = vi;
                triangles[ti + 3] = triangles[ti + 2] = vi + 1;
                triangles[ti + 4] = triangles[ti + 1] = vi + xSize + 1;
                triangles[ti + 5] = vi + xSize + 2;
            }
        }
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
    }

    private void OnDrawGizmos()
    {
        if (vertices == null)
        {
            return;
        }

        for (int i = vertices.Length, j = 0; j < i; j++)
        {
            // Positions are passed as they are, so the spheres sit at the vertex coordinates in
            // world space, without this object's transform.
            Gizmos.DrawSphere(vertices[j], 0.1f);
        }
    }
}
