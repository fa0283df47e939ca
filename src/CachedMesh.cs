using UnityEngine;

/// <summary>
/// A mesh's triangles and per-submesh triangles, read once so collisions don't copy them again.
/// </summary>
public class CachedMesh
{
    public Mesh mesh;
    public int[] triangles;
    public int[][] subMeshTris;

    public CachedMesh(Mesh mesh)
    {
        this.mesh = mesh;
        triangles = mesh.triangles;
        subMeshTris = new int[mesh.subMeshCount][];
        for (int i = 0; i < subMeshTris.Length; i++)
        {
            subMeshTris[i] = mesh.GetTriangles(i);
        }
    }
}
