using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Mesh grid containing square marching cubes that mark the resulting mesh
/// </summary>
public class Grid
{
    public readonly Square[,] squares;
    public Grid(MapData mapData, float scale)
    {
        int xAmount = mapData.width;
        int yAmount = mapData.height; //height = y, gets reassigned to z coordinate

        float mapWidth = mapData.width * scale;
        float mapHeight = mapData.height * scale; //height = y, gets reassigned to z coordinate

        ControlNode[,] controlNodes = new ControlNode[xAmount, yAmount];
        
        //generate control nodes
        for (int y = 0; y < yAmount; y++)
        {
            for (int x = 0; x < xAmount; x++)
            {
                // The grid is centred on the origin, and perlinMap gives each node's vertical
                // offset.
                Vector3 pos = new Vector3(x * scale - mapWidth / 2, mapData.perlinMap[x, y], y * scale - mapHeight / 2);

                controlNodes[x, y] = new ControlNode(pos, mapData.heightMap[x,y] == 1 , scale);
            }
        }
        
        // n nodes along an axis give n-1 squares; for example, 100 by 100 nodes give 99 by 99
        // squares.
        squares = new Square[xAmount - 1, yAmount - 1];

        //generate squares
        for (int y = 0; y < yAmount - 1; y++)
        {
            for (int x = 0; x < xAmount - 1; x++)
            {
                squares[x, y] = new Square(controlNodes[x, y], controlNodes[x + 1, y], controlNodes[x + 1, y + 1], controlNodes[x, y + 1]);
            }
        }
    }
}

/// <summary>
/// A simple square for marching cubes where each vertex has either a value of 1 or 0
/// </summary>
public class Square
{
    public int configuration;
    
    public ControlNode bottomLeft, bottomRight, topRight, topLeft;
    public Node bottom, right, top, left;
    
    public Square(ControlNode bottomLeft, ControlNode bottomRight, ControlNode topRight, ControlNode topLeft)
    {
        this.bottomLeft = bottomLeft;
        this.bottomRight = bottomRight;
        this.topRight = topRight;
        this.topLeft = topLeft;

        // Edge midpoints are shared with neighbouring squares, so shared vertices keep the same
        // Node instance.
        bottom = bottomLeft.right;
        right = bottomRight.top;
        top = topLeft.right;
        left = bottomLeft.top;

        // Each corner is one bit: topLeft 8, topRight 4, bottomRight 2, bottomLeft 1, so all four
        // corners active gives 15.
        configuration = topLeft.active * 8 + topRight.active * 4 + bottomRight.active * 2 + bottomLeft.active;
    }

    public List<Node> GetNodes()
    {
        List<Node> nodes = new();
        nodes.Add(bottomLeft);
        nodes.Add(bottomRight);
        nodes.Add(topRight);
        nodes.Add(topLeft);
        nodes.Add(bottom);
        nodes.Add(right);
        nodes.Add(top);
        nodes.Add(left);

        return nodes;
    }
}

/// <summary>
/// A simple node used for mesh generation. Each node can be connected to other nodes and has a index
/// </summary>
public class Node
{
    public Vector3 position;
    /// <summary>
    /// -1 marks a node that has not been given a vertex index yet.
    /// </summary>
    public int index = -1;
    
    public Node(Vector3 position)
    {
        this.position = position;
    }
}

/// <summary>
/// A control node contains a position, a node on the top and right of it and whether the node should be active
/// </summary>
public class ControlNode : Node
{
    public int active;
    public Node top, right;

    public ControlNode(Vector3 position, bool active, float scale) : base(position)
    {
        this.active = active ? 1 : 0;
        top = new Node(position + Vector3.forward * (scale / 2f));
        right = new Node(position + Vector3.right * (scale / 2f));
    }
}

/// <summary>
/// Simple triangle that contains 3 nodes and can be stored in a dictionary
/// </summary>
public class Triangle //contains 3 nodes
{
    public readonly Node a, b, c;

    public Triangle(Node a, Node b, Node c)
    {
        this.a = a;
        this.b = b;
        this.c = c;
    }

    /// <summary>
    /// The dictionary lists, for each vertex, every triangle that uses it.
    /// </summary>
    public Triangle(Node a, Node b, Node c, ref Dictionary<Node, List<Triangle>> triangleDict) : this(a, b, c) //add triangles to dict when creating them
    {
        AddTriangleToDictionary(a, this, ref triangleDict);
        AddTriangleToDictionary(b, this, ref triangleDict);
        AddTriangleToDictionary(c, this, ref triangleDict);
    }
    
    public List<Node> GetNodes()
    {
        List<Node> points = new() { a, b, c };
        return points;
    }

    /// <summary>
    /// Checks if a vertex is inside this triangle.
    /// </summary>
    public bool Contains(Node vertex)
    {
        // This compares references, so a node at the same position but a different instance does
        // not match.
        return vertex == a || vertex == b || vertex == c;
    }

    /// <summary>
    /// Adds a triangle to the triangle dictionary if it doesn't exist
    /// </summary>
    private void  AddTriangleToDictionary(Node vertex, Triangle triangle, ref Dictionary<Node, List<Triangle>> triangleDict)
    {
        if (triangleDict.ContainsKey(vertex))
        {
            triangleDict[vertex].Add(triangle);
        }
        else
        {
            var triangleList = new List<Triangle>(){triangle};
            triangleDict.Add(vertex, triangleList);
        }
    }
}

/// <summary>
/// Mesh data contains all the necessary information needed to create a mesh
/// </summary>
public class MeshData
{
    public readonly List<Vector3> vertices;
    public readonly List<int> triangles;

    private readonly float scale;
    private readonly int width;
    private readonly int height;
    private readonly float tileAmount;

    public MeshData(List<Vector3> vertices, List<Triangle> triangles, float scale, int width, int height, float tileAmount)
    {
        this.vertices = vertices;
        this.triangles = new List<int>();

        foreach (var triangle in triangles)
        {
            // Every node must have its index set before this point, or -1 ends up in the index
            // list.
            this.triangles.Add(triangle.a.index);
            this.triangles.Add(triangle.b.index);
            this.triangles.Add(triangle.c.index);
        }

        this.scale = scale;
        this.width = width;
        this.height = height;
        this.tileAmount = tileAmount;
    }
    
    public Mesh CreateMesh()
    {
        // 32-bit indices, since a large map passes the 65535 vertices that 16 bits can index.
        Mesh mesh = new Mesh
        {
            indexFormat = IndexFormat.UInt32,
            vertices = vertices.ToArray(),
            triangles = triangles.ToArray()
        };
        
        mesh.RecalculateNormals();
        
        //generate uvs
        Vector2[] uvs = new Vector2[vertices.Count];
        var normals = mesh.normals;
        for (int i = 0; i < vertices.Count; i++)
        {
            float percentX = 0;
            float percentY = 0;

            Vector3 normal = normals[i];

            // Only surfaces not facing straight up are shifted by height along the normal, so
            // walls get texture spread across them.
            if (normal != Vector3.up)
            {
                percentX = vertices[i].y * normal.x;
                percentY = vertices[i].y * normal.z;
            }
            
            // The integer division is done before scaling, so an odd width such as 99 maps to ±49
            // times scale.
            percentX = Mathf.InverseLerp(-width / 2 * scale, width / 2 * scale, vertices[i].x + percentX);
            percentY = Mathf.InverseLerp(-height / 2 * scale, height / 2 * scale, vertices[i].z + percentY);
            uvs[i] = new Vector2(percentX * tileAmount, percentY * tileAmount);
        }

        mesh.uv = uvs;

        return mesh;
    }
}
