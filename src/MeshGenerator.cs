/*
 * Builds a mesh from map data by marching squares: each square's configuration picks triangles
 * over its corner and edge-midpoint nodes. A node-to-triangle dictionary is handed to every
 * Triangle constructor during triangulation and is read afterwards by the outline search. Edges
 * that belong to a single triangle are chained into closed outlines, and each outline is extruded
 * down to -wallHeight as a wall strip. Floor nodes get one vertex index each; wall vertices are
 * appended after all floor vertices.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MeshGenerator
{



    #region Generate MeshData

    public static MeshData GenerateMeshData(MapData mapData, float scale, float wallHeight, float tileAmount)
    {
        int width = mapData.width;
        int height = mapData.height;
        Dictionary<Node, List<Triangle>> triangleDict = new();
        Grid grid = new Grid(mapData, scale);

        List<Vector3> vertices = new();
        List<Triangle> triangles = new();

        // Squares are visited row by row, and index -1 marks a node with no vertex yet. A Node
        // object listed by several squares therefore enters vertices once, keeping the index from
        // its first visit.
        for (int y = 0; y < grid.squares.GetLength(1); y++)
        {
            for (int x = 0; x < grid.squares.GetLength(0); x++)
            {
                foreach (Node node in grid.squares[x, y].GetNodes())
                {
                    if (node.index == -1)
                    {
                        node.index = vertices.Count;
                        vertices.Add(node.position);
                    }
                }

                TriangulateSquare(grid.squares[x, y], ref triangles, ref triangleDict);
            }
        }

        // Outlines are searched only after every square is triangulated, because IsOutline counts
        // all triangles around a node and needs the full dictionary.
        List<List<Node>> outlines = GetOutlines(grid, triangleDict);
        // Outline nodes are the same Node objects as the floor, so each wall's top edge reuses
        // floor indices, and only the bottom edge adds new vertices.
        AddWallToMesh(outlines, ref vertices, ref triangles, wallHeight);

        return new MeshData(vertices, triangles, scale, width, height, tileAmount);
    }

    #endregion



    #region Triangulate Square

    /// <summary>
    /// The cases show the configuration bits: 1 fills the bottom-left corner, 2 the bottom-right, 4
    /// the top-right and 8 the top-left. Corners are cut at edge midpoints; for example, 3 (BL+BR)
    /// fills the lower half through L and R. The diagonal pairs 5 and 10 get four triangles each,
    /// so the two corners are bridged across the middle instead of left apart.
    /// </summary>
    private static void TriangulateSquare(Square square, ref List<Triangle> triangles, ref Dictionary<Node, List<Triangle>> triangleDict)
    {
        Node nodeBL = square.bottomLeft, nodeBR = square.bottomRight, nodeTR = square.topRight, nodeTL = square.topLeft,
            nodeB = square.bottom, nodeR = square.right, nodeT = square.top, nodeL = square.left;
        
        switch (square.configuration)
        {
            case 1: triangles.Add(new Triangle(nodeL, nodeB, nodeBL, ref triangleDict)); break;
            case 2: triangles.Add(new Triangle(nodeR, nodeBR, nodeB, ref triangleDict)); break;
            case 3:
                triangles.Add(new Triangle(nodeL, nodeR, nodeBL, ref triangleDict));
                triangles.Add(new Triangle(nodeR, nodeBR, nodeBL, ref triangleDict));
                break;
            case 4: triangles.Add(new Triangle(nodeT, nodeTR, nodeR, ref triangleDict)); break;
            case 5:
                triangles.Add(new Triangle(nodeT, nodeBL, nodeL, ref triangleDict));
                triangles.Add(new Triangle(nodeT, nodeTR, nodeBL, ref triangleDict));
                triangles.Add(new Triangle(nodeTR, nodeR, nodeBL, ref triangleDict));
                triangles.Add(new Triangle(nodeR, nodeB, nodeBL, ref triangleDict));
                break;
            case 6:
                triangles.Add(new Triangle(nodeT, nodeTR, nodeB, ref triangleDict));
                triangles.Add(new Triangle(nodeTR, nodeBR, nodeB, ref triangleDict));
                break;
            case 7:
                triangles.Add(new Triangle(nodeT, nodeTR, nodeBR, ref triangleDict));
                triangles.Add(new Triangle(nodeT, nodeBR, nodeL, ref triangleDict));
                triangles.Add(new Triangle(nodeL, nodeBR, nodeBL, ref triangleDict));
                break;
            case 8: triangles.Add(new Triangle(nodeTL, nodeT, nodeL, ref triangleDict)); break;
            case 9:
                triangles.Add(new Triangle(nodeTL, nodeT, nodeBL, ref triangleDict));
                triangles.Add(new Triangle(nodeT, nodeB, nodeBL, ref triangleDict));
                break;
            case 10:
                triangles.Add(new Triangle(nodeTL, nodeB, nodeL, ref triangleDict));
                triangles.Add(new Triangle(nodeTL, nodeBR, nodeB, ref triangleDict));
                triangles.Add(new Triangle(nodeTL, nodeR, nodeBR, ref triangleDict));
                triangles.Add(new Triangle(nodeTL, nodeT, nodeR, ref triangleDict));
                break;
            case 11:
                triangles.Add(new Triangle(nodeTL, nodeT, nodeBL, ref triangleDict));
                triangles.Add(new Triangle(nodeT, nodeR, nodeBL, ref triangleDict));
                triangles.Add(new Triangle(nodeR, nodeBR, nodeBL, ref triangleDict));
                break;
            case 12:
                triangles.Add(new Triangle(nodeTL, nodeTR, nodeL, ref triangleDict));
                triangles.Add(new Triangle(nodeTR, nodeR, nodeL, ref triangleDict));
                break;
            case 13:
                triangles.Add(new Triangle(nodeTL, nodeB, nodeBL, ref triangleDict));
                triangles.Add(new Triangle(nodeTL, nodeR, nodeB, ref triangleDict));
                triangles.Add(new Triangle(nodeTL, nodeTR, nodeR, ref triangleDict));
                break;
            case 14:
                triangles.Add(new Triangle(nodeTL, nodeTR, nodeL, ref triangleDict));
                triangles.Add(new Triangle(nodeTR, nodeB, nodeL, ref triangleDict));
                triangles.Add(new Triangle(nodeTR, nodeBR, nodeB, ref triangleDict));
                break;
            case 15:
                triangles.Add(new Triangle(nodeTL, nodeBR, nodeBL, ref triangleDict));
                triangles.Add(new Triangle(nodeTL, nodeTR, nodeBR, ref triangleDict));
                break;
            // Configuration 0 and any value outside 1 to 15 add no triangles.
            default: break;
        }
    }

    #endregion



    #region Get Outlines

    /// <summary>
    /// Squares of configuration 15 give no starting nodes, though the walk can still pass through
    /// their nodes. The result lists outlines in the order their start nodes are met in a y-then-x
    /// scan.
    /// </summary>
    private static List<List<Node>> GetOutlines(Grid grid, Dictionary<Node, List<Triangle>> triangleDict)
    {
        List<List<Node>> outlines = new();
        HashSet<Node> checkedVertices = new();

        for (int y = 0; y < grid.squares.GetLength(1); y++)
        {
            for (int x = 0; x < grid.squares.GetLength(0); x++)
            {
                if (grid.squares[x, y].configuration == 15) continue;

                foreach (Node node in grid.squares[x, y].GetNodes())
                {
                    // Nodes with no dictionary entry touch no triangle and cannot be on an
                    // outline; checked nodes already belong to an earlier outline.
                    if (!triangleDict.ContainsKey(node) || checkedVertices.Contains(node)) continue;

                    // The start node is marked checked only once an outline edge leaves it, and
                    // before the walk. This keeps the walk from stepping straight back to it.
                    Node nextNode = GetConnectedOutlineNode(node, triangleDict, checkedVertices);
                    if (nextNode != null)
                    {
                        checkedVertices.Add(node);

                        List<Node> outline = new() { node };

                        FollowOutline(nextNode, ref outline, ref checkedVertices, triangleDict);
                        // Appending the start node again closes the loop, so first and last
                        // entries match, and the wall builder's i, i+1 pairs include the closing
                        // edge.
                        outline.Add(node);
                        outlines.Add(outline);
                    }
                }
            }
        }

        return outlines;
    }

    /// <summary>
    /// Returns the first unchecked neighbour, over nodeA's triangles in list order, whose shared
    /// edge is an outline edge, or null when none is left. That list order decides the walking
    /// direction.
    /// </summary>
    private static Node GetConnectedOutlineNode(Node nodeA, Dictionary<Node, List<Triangle>> triangleDict, HashSet<Node> checkedVertices)
    {
        foreach (Triangle triangle in triangleDict[nodeA])
        {
            foreach (var nodeB in triangle.GetNodes())
            {
                if (nodeB == nodeA || checkedVertices.Contains(nodeB)) continue;

                if (IsOutline(nodeA, nodeB, triangleDict))
                {
                    return nodeB;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// An edge is an outline edge when exactly one triangle touching nodeA also contains nodeB;
    /// interior edges are shared by two. Counting stops at 2. A count of 0 cannot come from
    /// GetConnectedOutlineNode, since nodeB is taken from one of nodeA's triangles.
    /// </summary>
    private static bool IsOutline(Node nodeA, Node nodeB, Dictionary<Node, List<Triangle>> triangleDict)
    {
        var triangles = triangleDict[nodeA];
        int count = 0;

        foreach (Triangle triangle in triangles)
        {
            if (triangle.Contains(nodeB))
            {
                count++;
                if (count > 1) break;
            }
        }

        return count == 1;
    }

    /// <summary>
    /// Recurses once per node, so the call depth grows with the outline's length.
    /// </summary>
    private static void FollowOutline(Node node, ref List<Node> outline, ref HashSet<Node> checkedNodes, Dictionary<Node, List<Triangle>> triangleDict)
    {
        outline.Add(node);
        checkedNodes.Add(node);

        Node nextNode = GetConnectedOutlineNode(node, triangleDict, checkedNodes);
        if (nextNode != null)
            FollowOutline(nextNode, ref outline, ref checkedNodes, triangleDict);
    }

    #endregion



    #region Add Walls

    /// <summary>
    /// Each consecutive pair of outline nodes gets two new bottom vertices at y = -wallHeight, with
    /// x and z copied, plus two triangles forming a quad. Bottom vertices are not shared between
    /// segments: an outline of 5 entries (4 nodes plus the closing repeat) adds 8 vertices and 8
    /// triangles. These triangles use the constructor without the dictionary.
    /// </summary>
    private static void AddWallToMesh(List<List<Node>> outlines, ref List<Vector3> vertices, ref List<Triangle> triangles, float wallHeight)
    {
        foreach (var outline in outlines)
        {
            for (int i = 0; i < outline.Count - 1; i++)
            {
                Node downNode0 = new Node(new Vector3(outline[i].position.x, -wallHeight, outline[i].position.z));
                Node downNode1 = new Node(new Vector3(outline[i + 1].position.x, -wallHeight, outline[i + 1].position.z));

                downNode0.index = vertices.Count;
                vertices.Add(downNode0.position);
                downNode1.index = vertices.Count;
                vertices.Add(downNode1.position);

                // The first outline found gets the opposite vertex order from all others, so its
                // wall faces are wound the other way.
                if (outline != outlines[0])
                {
                    triangles.Add(new Triangle(outline[i], downNode0, downNode1));
                    triangles.Add(new Triangle(outline[i + 1], outline[i], downNode1));
                }
                else
                {
                    triangles.Add(new Triangle(outline[i], downNode1, downNode0));
                    triangles.Add(new Triangle(outline[i + 1], downNode1, outline[i]));
                }
            }
        }
    }

    #endregion
}
