/*
 * Builds simple meshes in code: a unit cube, plus a cylinder and a cone whose axis runs along +Z
 * from z=0 to z=length. Each method fills a vertex list, lists triangle indices into it, and lets
 * Unity compute normals from the shared vertices.
 */
using System.Collections.Generic;
using UnityEngine;
public static class MeshGenerator
{
    public static Mesh Cube()
    {
        Mesh mesh = new Mesh();
        List<Vector3> points = new List<Vector3>();

        //Calculate points: the eight corners of a unit cube around the origin
        for (int i = 0; i < 8; i++)
        {
            // The bits of i pick each coordinate: i=5 (binary 101) gives (0.5, -0.5, 0.5).
            points.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
        }

        mesh.vertices = points.ToArray();

        //two tris for each face: back, front, left, right, bottom, top
        int[] indecies =
        {
            0, 2, 3, 0, 3, 1,
            4, 5, 7, 4, 7, 6,
            0, 4, 6, 0, 6, 2,
            1, 3, 7, 1, 7, 5,
            0, 1, 5, 0, 5, 4,
            2, 6, 7, 2, 7, 3
        };

        mesh.triangles = indecies;
        // Vertices are shared between faces, so normals are averaged and corners light as if
        // rounded.
        mesh.RecalculateNormals();
        return mesh;
    }

    public static Mesh Cylinder(float radius, float length, int subdivisions)
    {
        Mesh mesh = new Mesh();
        List<Vector3> points = new List<Vector3>();

        float angle = 0;
        // Sin is used for x and cos for y, so with 4 subdivisions the ring runs (0,r), (r,0),
        // (0,-r), (-r,0).
        float angleStep = 2 * Mathf.PI / subdivisions;
        
        //Calculate points
        points.Add(new Vector3(0, 0, 0));
        for (int i = 0; i < subdivisions; i++)
        {
            points.Add(new Vector3(Mathf.Sin(angle) * radius, Mathf.Cos(angle) * radius, 0));
            angle += angleStep;
        }
        
        angle = 0;
        // Index 0 is the front center and 1..subdivisions the front ring; the back center is
        // subdivisions+1 and the back ring starts at subdivisions+2, e.g. 5 and 6..9 with 4
        // subdivisions.
        points.Add(new Vector3(0, 0, length));
        for (int i = 0; i < subdivisions; i++)
        {
            points.Add(new Vector3(Mathf.Sin(angle) * radius, Mathf.Cos(angle) * radius, length));
            angle += angleStep;
        }

        mesh.vertices = points.ToArray();
        
        List<int> indecies = new List<int>();
        
        //front bottom tris
        for (int i = 0; i < subdivisions; i++)
        {
            indecies.Add(i + 1);
            // The modulo wraps the last ring vertex back to the first: i=3 with 4 subdivisions
            // gives 1.
            indecies.Add(1 + ((i + 1) % subdivisions));
            indecies.Add(0);
        }
        
        //body tris
        for (int i = 0; i < subdivisions; i++)
        {
            // Each side quad is split into two triangles joining front ring vertices i+1 and the
            // next with the matching back ring pair.
            indecies.Add(i + 1);
            indecies.Add(subdivisions + 2 + i);
            indecies.Add(1 + ((i + 1) % subdivisions));
            
            indecies.Add(subdivisions + 2 + i);
            indecies.Add(subdivisions + 2 + ((i + 1) % subdivisions));
            indecies.Add(1 + ((i + 1) % subdivisions));
        }
        
        //back top tris
        for (int i = 0; i < subdivisions; i++)
        {
            // Winding is reversed from the front cap so the back cap faces the opposite way.
            indecies.Add(subdivisions + 2 + ((i + 1) % subdivisions));
            indecies.Add(subdivisions + 2 + i );
            indecies.Add(subdivisions + 1);
        }
        
        mesh.triangles = indecies.ToArray();  
        mesh.RecalculateNormals();
        return mesh;
    }
    
    public static Mesh Cone(float radius, float length, int subdivisions)
    {
        Mesh mesh = new Mesh();
        List<Vector3> points = new List<Vector3>();

        float angle = 0;
        float angleStep = 2 * Mathf.PI / subdivisions;
        
        //Calculate points
        points.Add(new Vector3(0, 0, 0));
        for (int i = 0; i < subdivisions; i++)
        {
            points.Add(new Vector3(Mathf.Sin(angle) * radius, Mathf.Cos(angle) * radius, 0));
            angle += angleStep;
        }

        // The apex gets index subdivisions+1 and is shared by every side triangle.
        points.Add(new Vector3(0, 0, length));

        mesh.vertices = points.ToArray();
        
        List<int> indecies = new List<int>();
        
        //front bottom tris
        for (int i = 0; i < subdivisions; i++)
        {
            indecies.Add(i + 1);
            indecies.Add(1 + ((i + 1) % subdivisions));
            indecies.Add(0);
        }
        
        //body tris
        for (int i = 0; i < subdivisions; i++)
        {
            indecies.Add(i + 1);
            indecies.Add(subdivisions + 1);
            indecies.Add(1 + ((i + 1) % subdivisions));
        }
        
        mesh.triangles = indecies.ToArray();  
        mesh.RecalculateNormals();
        return mesh;
    }
}
