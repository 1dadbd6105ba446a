/*
 * Builds two three-dimensional k-d trees and answers proximity queries against them. One tree
 * holds line segments, keyed on each segment's first endpoint; the other holds every L-system node
 * reachable from a root, keyed on its position. FindClosest walks the segment tree depth-first and
 * returns the nearest point on the closest segment. GetNodesWithinRange collects the nodes inside
 * a sphere. Both builders and both searches cycle the split axis X, Y, Z by depth starting at 0,
 * so a search must start at its root with depth 0 to test the same axis the builder sorted on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace LSystemSpace
{
    /// <summary>
    /// http://stackoverflow.com/questions/388963/how-do-i-generalize-a-kd-tree-to-more-than-two-dimensions
    /// </summary>
    public class KdTree
    {
        /// <summary>
        /// Root of the segment tree. It is null when the constructor received no edges, and then
        /// FindClosest returns the query point unchanged.
        /// </summary>
        EdgeKdNode edgeRoot;
        /// <summary>
        /// Squared distance to the best segment found so far in the current FindClosest call.
        /// FindClosest resets it and NNSearch lowers it as it descends.
        /// </summary>
        float bestDistanceSq;
        /// <summary>
        /// Treated by the pruning test as the farthest a segment can reach from its first endpoint.
        /// It widens the test because segments are split only by that endpoint.
        /// </summary>
        float maxEdgeLength;

        PointKdNode pointRoot;

        /// <summary>
        /// Counts the segments distance-tested during the last FindClosest call.
        /// </summary>
        int numTests;

        public KdTree(LSystemNode lsystemRootNode, List<Vector3[]> edges, float maxEdgeLength)
        {
            this.maxEdgeLength = maxEdgeLength;
            // The caller's edge list is sorted in place here, so its order changes after
            // construction.
            this.edgeRoot = BuildKdTree(edges, 0);
            this.pointRoot = BuildKdTree(lsystemRootNode);
        }

        private EdgeKdNode BuildKdTree(List<Vector3[]> edges, int depth)
        {
            if (edges.Count > 0)
            {
                // The axis cycles X, Y, Z with depth, and the comparators look only at the first
                // endpoint of each segment.
                if (depth % 3 == 0)
                {
                    edges.Sort(CompareX);
                }
                else if (depth % 3 == 1)
                {
                    edges.Sort(CompareY);
                }
                else
                {
                    edges.Sort(CompareZ);
                }
                // Median split: with 5 segments medianIndex is 2, so indices 0-1 go left and 3-4
                // go right and each subtree roughly halves. GetRange copies the slice, so the
                // child sorts do not reorder the parent's list.
                int medianIndex = edges.Count / 2;
                EdgeKdNode node = new EdgeKdNode(edges[medianIndex][0],edges[medianIndex][1]);
                // A child is built only for a non-empty side, so a single segment becomes a leaf.
                if (medianIndex > 0)
                {
                    node.leftChild = BuildKdTree(edges.GetRange(0, medianIndex), depth + 1);
                }
                if (medianIndex < edges.Count - 1)
                {
                    node.rightChild = BuildKdTree(edges.GetRange(medianIndex + 1, edges.Count - (medianIndex + 1)), depth + 1);
                }
                return node;
            }
            else
            {
                return null;
            }
        }

        private PointKdNode BuildKdTree(LSystemNode root)
        {
            // An iterative depth-first walk with an explicit stack collects the root and every
            // descendant returned by getChildren, so a deep L-system does not deepen the call
            // stack.
            var points = new List<LSystemNode>();
            var stack = new Stack<LSystemNode>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                var node = stack.Pop();
                points.Add(node);
                foreach (var child in node.getChildren())
                {
                    stack.Push(child);
                }
            }
            return BuildKdTree(points, 0);
        }

        private PointKdNode BuildKdTree(List<LSystemNode> points, int depth)
        {
            if (points.Count > 0)
            {
                if (depth % 3 == 0)
                {
                    points.Sort(CompareX);
                }
                else if (depth % 3 == 1)
                {
                    points.Sort(CompareY);
                }
                else
                {
                    points.Sort(CompareZ);
                }
                // Same median split as the segment builder, but keyed on each node's Position.
                int medianIndex = points.Count / 2;
                PointKdNode node = new PointKdNode(points[medianIndex]);
                if (medianIndex > 0)
                {
                    node.leftChild = BuildKdTree(points.GetRange(0, medianIndex), depth + 1);
                }
                if (medianIndex < points.Count - 1)
                {
                    node.rightChild = BuildKdTree(points.GetRange(medianIndex + 1, points.Count - (medianIndex + 1)), depth + 1);
                }
                return node;
            }
            else
            {
                return null;
            }
        }

        public Vector3 FindClosest(Vector3 point)
        {
            numTests = 0;
            // Large sentinel. NNSearch also accepts the first node it tests through the best ==
            // null check.
            bestDistanceSq = 1e+10f;
            EdgeKdNode edgeNode = NNSearch(edgeRoot, point, null, 0);
            if (edgeNode == null)
            {
                return point;
            }
            else
            {
                return ClosestPointOnEdge(point, edgeNode);
            }
        }

        /// <summary>
        /// Depth-first nearest-neighbour search; bestDistanceSq is a field shared across calls, so
        /// this is not reentrant.
        /// </summary>
        private EdgeKdNode NNSearch(EdgeKdNode node, Vector3 point, EdgeKdNode best, int depth)
        {
            if (node == null)
            {
                return best;
            }
            numTests++;
            float distSq = DistanceSquaredToEdge(point, node);
            if (best == null || distSq < bestDistanceSq)
            {
                best = node;
                bestDistanceSq = distSq;
            }
            EdgeKdNode goodChild;
            EdgeKdNode badChild;
            bool pointIsLeft = false;
            float axisDist;
            // The side is picked on this depth's axis against the node's first endpoint. A tie
            // goes right because the test is strictly less-than.
            if (depth % 3 == 0)
            {
                pointIsLeft = point.X < node.point1.X;
                // Lower bound on the distance from the query to any segment across the plane: the
                // plane gap minus the longest segment reach. Example: point.X 10, point1.X 4 and
                // maxEdgeLength 2 give 4, so the far side is skipped once bestDistanceSq is 16 or
                // less.
                axisDist = Math.Abs(point.X - node.point1.X) - maxEdgeLength;
            }
            else if (depth % 3 == 1)
            {
                pointIsLeft = point.Y < node.point1.Y;
                axisDist = Math.Abs(point.Y - node.point1.Y) - maxEdgeLength;
            }
            else
            {
                pointIsLeft = point.Z < node.point1.Z;
                axisDist = Math.Abs(point.Z - node.point1.Z) - maxEdgeLength;
            }
            if (pointIsLeft)
            {
                goodChild = node.leftChild;
                badChild = node.rightChild;
            }
            else
            {
                goodChild = node.rightChild;
                badChild = node.leftChild;
            }
            
            // The near side is searched first so bestDistanceSq shrinks before the far side is
            // tested.
            best = NNSearch(goodChild, point, best, depth + 1);
            // A negative axisDist means a far-side segment might reach back across the plane, so
            // that side is searched. Otherwise the squared lower bound is compared with the
            // current best.
            if (axisDist < 0 || axisDist * axisDist < bestDistanceSq)
                best = NNSearch(badChild, point, best, depth + 1);
            
            return best;
        }

        private Vector3 ClosestPointOnEdge(Vector3 point, EdgeKdNode edge)
        {
            //http://stackoverflow.com/questions/3120357/get-closest-point-to-a-line
            Vector3 AB = edge.point2 - edge.point1;
            // ratio is the signed length of the projection of point - point1 onto the segment
            // direction, in world units.
            float ratio = Vector3.Dot(AB, point - edge.point1) / (Vector3.Distance(Vector3.Zero, AB));
            // The projection falls outside the segment when ratio is negative or longer than the
            // segment, compared squared. In that case the nearer endpoint is returned, and a tie
            // goes to point1.
            if (ratio < 0 || ratio * ratio > Vector3.DistanceSquared(edge.point1, edge.point2))
            {
                
                if (Vector3.DistanceSquared(edge.point1, point) > Vector3.DistanceSquared(edge.point2, point))
                {
                    return edge.point2;
                }
                else
                {
                    return edge.point1;
                }
            }
            else
            {
                // Foot of the perpendicular: point1 plus ratio units along the unit direction.
                return Vector3.Normalize(edge.point2 - edge.point1) * ratio + edge.point1;                
            }
        }

        /// <summary>
        /// Same projection test as ClosestPointOnEdge, but returns the squared distance. For
        /// segment (0,0,0)-(4,0,0) and query (1,3,0), ratio is 1, the foot is (1,0,0) and the
        /// result is 9. For query (6,1,0), ratio is 6 and 36 &gt; 16, so the nearer endpoint
        /// (4,0,0) gives 5.
        /// </summary>
        private float DistanceSquaredToEdge(Vector3 point, EdgeKdNode edge)
        {
            //http://stackoverflow.com/questions/3120357/get-closest-point-to-a-line
            Vector3 AB = edge.point2 - edge.point1;
            float ratio = Vector3.Dot(AB, point - edge.point1) / (Vector3.Distance(Vector3.Zero, AB));
            if (ratio < 0 || ratio * ratio > Vector3.DistanceSquared(edge.point1, edge.point2))
            {
                return Math.Min(Vector3.DistanceSquared(edge.point1, point), Vector3.DistanceSquared(edge.point2, point));
            }
            else
            {
                return Vector3.DistanceSquared(Vector3.Normalize(AB) * ratio + edge.point1, point);
            }
        }

        public List<LSystemNode> GetNodesWithinRange(Vector3 point, float range)
        {
            List<LSystemNode> foundNodes = new List<LSystemNode>();
            // The root call starts at depth 0 so axis selection matches the build.
            RangeSearch(pointRoot, point, range, foundNodes, 0);
            return foundNodes;
        }

        public void RangeSearch(PointKdNode node, Vector3 point, float range, List<LSystemNode> foundNodes, int depth)
        {
            if (node == null)
            {
                return;
            }
            float distSq = Vector3.DistanceSquared(point, node.point);
            // Strict comparison, so a node exactly at range is excluded.
            if (distSq < range * range)
            {
                foundNodes.Add(node.lSystemNode);
            }
            PointKdNode goodChild;
            PointKdNode badChild;
            bool pointIsLeft = false;
            float axisDist;
            if (depth % 3 == 0)
            {
                pointIsLeft = point.X < node.point.X;
                // Negative when the splitting plane lies within range of the query on this axis.
                // That is the only case in which the far side can hold matches.
                axisDist = Math.Abs(point.X - node.point.X) - range;
            }
            else if (depth % 3 == 1)
            {
                pointIsLeft = point.Y < node.point.Y;
                axisDist = Math.Abs(point.Y - node.point.Y) - range;
            }
            else
            {
                pointIsLeft = point.Z < node.point.Z;
                axisDist = Math.Abs(point.Z - node.point.Z) - range;
            }
            if (pointIsLeft)
            {
                goodChild = node.leftChild;
                badChild = node.rightChild;
            }
            else
            {
                goodChild = node.rightChild;
                badChild = node.leftChild;
            }

            RangeSearch(goodChild, point, range, foundNodes, depth + 1);
            if (axisDist < 0)
                RangeSearch(badChild, point, range, foundNodes, depth + 1);
            
        }

        /// <summary>
        /// Segments are ordered by their first endpoint only, matching the split test in NNSearch.
        /// </summary>
        static int CompareX(Vector3[] v1, Vector3[] v2)
        {
            return v1[0].X.CompareTo(v2[0].X);
        }
        static int CompareY(Vector3[] v1, Vector3[] v2)
        {
            return v1[0].Y.CompareTo(v2[0].Y);
        }
        static int CompareZ(Vector3[] v1, Vector3[] v2)
        {
            return v1[0].Z.CompareTo(v2[0].Z);
        }

        static int CompareX(LSystemNode v1, LSystemNode v2)
        {
            return v1.Position.X.CompareTo(v2.Position.X);
        }
        static int CompareY(LSystemNode v1, LSystemNode v2)
        {
            return v1.Position.Y.CompareTo(v2.Position.Y);
        }
        static int CompareZ(LSystemNode v1, LSystemNode v2)
        {
            return v1.Position.Z.CompareTo(v2.Position.Z);
        }
    }
    /// <summary>
    /// One segment in the segment tree; point1 is its split key.
    /// </summary>
    public class EdgeKdNode
    {
        public Vector3 point1;
        public Vector3 point2;
        public EdgeKdNode leftChild;
        public EdgeKdNode rightChild;

        public EdgeKdNode(Vector3 point1, Vector3 point2)
        {
            this.point1 = point1;
            this.point2 = point2;
        }
    }

    /// <summary>
    /// Tree entry for an L-system node. point is copied from Position when the entry is built, so
    /// later moves of the node are not seen by RangeSearch.
    /// </summary>
    public class PointKdNode
    {
        public Vector3 point;
        public LSystemNode lSystemNode;
        public PointKdNode leftChild;
        public PointKdNode rightChild;

        public PointKdNode(LSystemNode lSystemNode)
        {
            this.lSystemNode = lSystemNode;
            this.point = lSystemNode.Position;
        }
    }
}
