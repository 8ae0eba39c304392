/*
 * Builds a Unity mesh for a polygon by fan triangulation from vertex 0, which fills convex
 * polygons correctly.
 */
using UnityEngine;

namespace IxveVel.InternalGameCode.Utils
{
    public static class MeshGenerator
    {
        public static Mesh CreateMeshPolygon(Vector3[] vertices, Vector2[] uvs, bool clockwise)
        {
            Mesh msh = new Mesh();

            // n vertices give n-2 triangles; with fewer than two vertices the size is negative and
            // the allocation throws.
            int[] indices = new int[3 * (vertices.Length - 2)];

            int i1, i2, i3;

            // Example with 4 vertices: clockwise gives 0,1,2 then 0,2,3; otherwise 0,3,2 then
            // 0,2,1, the same triangles with reversed winding.
            if (clockwise)
            {
                i1 = 0;
                i2 = 1; 
                i3 = 2;
            
                for (int q = 0; q < indices.Length; q += 3)
                {
                    indices[q] = i1;
                    indices[q + 1] = i2;
                    indices[q + 2] = i3;
                    i2++;
                    i3++;
                }
            }
            else
            {
                i1 = 0;
                i2 = vertices.Length - 1;
                i3 = vertices.Length - 2;

                for (int q = 0; q < indices.Length; q += 3)
                {
                    indices[q] = i1;
                    indices[q + 1] = i2;
                    indices[q + 2] = i3;
                    i2--;
                    i3--;
                }
            }

            // Vertices are assigned before triangles so the indices refer to existing vertices;
            // uvs should have one entry per vertex.
            msh.vertices = vertices;
            msh.uv = uvs;
            msh.triangles = indices;
            msh.RecalculateNormals();
            msh.RecalculateBounds();
            msh.Optimize();

            return msh;
        }

    }
}
