using System.Collections.Generic;
using UnityEngine;
public static class MeshGenerator
{
    public static Mesh Cube()
    {
        return null;    
    }

    public static Mesh Cylinder(float radius, float length, int subdivisions)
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
        
        angle = 0;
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
            indecies.Add(1 + ((i + 1) % subdivisions));
            indecies.Add(0);
        }
        
        //body tris
        for (int i = 0; i < subdivisions; i++)
        {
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
