using UnityEngine;

public class MathUtils
{
    /// <summary>
    /// The submesh whose triangle list holds the mesh triangle at triangleIndex, or -1 when none
    /// does.
    /// </summary>
    public static int FindSubmeshForTriangleIndex(int[] triangles, int[][] subMeshTris, int triangleIndex)
    {
        if (triangleIndex < 0 || triangleIndex * 3 + 2 >= triangles.Length) { return -1; }
        int a = triangles[triangleIndex * 3];
        int b = triangles[triangleIndex * 3 + 1];
        int c = triangles[triangleIndex * 3 + 2];
        for (int i = 0; i < subMeshTris.Length; i++)
        {
            int[] tris = subMeshTris[i];
            for (int j = 0; j + 2 < tris.Length; j += 3)
            {
                if (tris[j] == a && tris[j + 1] == b && tris[j + 2] == c) { return i; }
            }
        }
        return -1;
    }

    /// <summary>
    /// Rotates the vector counter-clockwise by the given degrees.
    /// </summary>
    public static Vector2 Rotate(Vector2 v, float degrees)
    {
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
        return new Vector2(cos * v.x - sin * v.y, sin * v.x + cos * v.y);
    }

    /// <summary>
    /// The screen's diagonal in inches; defaultDpi is used when the screen reports none.
    /// </summary>
    public static float GetScreenDiagonalSize(float defaultDpi)
    {
        float dpi = Screen.dpi > 0 ? Screen.dpi : defaultDpi;
        return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / dpi;
    }
}
