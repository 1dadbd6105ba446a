/*
 * Builds a random branching tree world from a seed. Rule generation draws coloured
 * rotation-and-length rules and links each to sets of child rules. A breadth-first expansion from
 * a random root rule then grows the node tree while recording extents and centres. The constructor
 * repeats both steps until the tree has at least 500 nodes. It then optionally derives an edge
 * list, a line model, a two-vertices-per-node ribbon model and a k-d tree over the edges. Both
 * models number nodes in the same depth-first order, and the recolour methods write into both
 * buffers through the indices stored on each node.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{

    /// <summary>
    /// Class that generates a world structure using an L-System.
    /// </summary>
    public class LSystemWorld
    {

        /// <summary>
        /// Child rule sets point back into this same array, so a rule can list itself or others,
        /// forming a graph rather than a tree.
        /// </summary>
        private LSystemRule[] rules;
        private LSystemNode lineStructure;
        /// <summary>
        /// Ribbon model vertices, two per node, stored at node.getVBufferIndex() and the slot after
        /// it.
        /// </summary>
        private VertexFull[] vertices;
        private short[] indices;
        private int numRules;
        private int maxVertices;

        /// <summary>
        /// Node count from the latest generateLineStructure call. It sizes both vertex buffers and
        /// drives the regeneration loop in the constructor.
        /// </summary>
        public int numVertices;

        public Random r;

        private LSystemParameters param;
        private Vector3 centerOfMass;
        private float maxDistanceFromCenter;

        /// <summary>
        /// Midpoint of the bounding box of all child positions, a box that always includes the
        /// origin.
        /// </summary>
        public Vector3 positionalCenter;
        public float maxDistanceFromPositionalCenter;

        private VertexLineModel[] lineVertices;
        private short[] lineIndices;

        /// <summary>
        /// One [parent, child] position pair per non-root node, in breadth-first order.
        /// </summary>
        public List<Vector3[]> edges;
        public KdTree kdTree;

        public int skyboxNum;

        /// <summary>
        /// Each bool requests an optional product. The k-d tree needs the edge list, so requesting
        /// the tree also builds the edges.
        /// </summary>
        public LSystemWorld(LSystemParameters param, bool buildKdTree, bool buildEdgeList, bool buildLineModel, bool buildFullModel)
        {
            // Quirks mode uses the plain System.Random stream and fixed length parameters,
            // overriding whatever param carries. All other draws come from r, so the same seed and
            // mode reproduce the same world.
            if (param.quirksMode)
            {
                r = new Random(param.seed);
                param.lengthMean = 7.2f;
                param.lengthSpread = 5.6f;
            }
            else
            {
                r = new MersenneTwister(param.seed);
            }

            rules = new LSystemRule[param.numRules];
            numRules = param.numRules;
            this.param = param;
            maxVertices = param.maxVertices;

            // Rules and structure are regenerated together until the tree reaches 500 nodes.
            // numVertices starts at 0, so at least one pass always runs.
            while (numVertices < 500)
            {
                numVertices = 0;
                generateRules();
                generateLineStructure();
            }

            if (buildEdgeList || buildKdTree) generateEdgeList();
            if (buildLineModel) generateLineModel();
            if (buildFullModel) generateFullModel();
            // The k-d tree gets lengthMean + lengthSpread as its extra parameter, computed after
            // any quirks-mode override.
            if (buildKdTree) kdTree = new KdTree(lineStructure, edges, param.lengthMean+param.lengthSpread);

            // Select random skybox
            float[] likelihoodWeights = { 0.35f, 0.1f, 0.35f, 0.2f };
            // Cumulative weights are 0.35, 0.45, 0.8 and 1.0. For example, a draw of 0.4 first
            // exceeds the running total at 0.45, so skybox 1 is chosen.
            float draw = rand();
            float total = 0;
            for (int i = 0; i < likelihoodWeights.Length; ++i)
            {
                total += likelihoodWeights[i];
                if (total > draw)
                {
                    skyboxNum = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Walks the tree level by level starting from the root's children, so the root contributes
        /// no edge of its own. Each child contributes one edge to its parent.
        /// </summary>
        public void generateEdgeList()
        {
            edges = new List<Vector3[]>();
            List<LSystemNode> nodes = new List<LSystemNode>();
            nodes.AddRange(lineStructure.getChildren());
            while (nodes.Count > 0)
            {
                List<LSystemNode> newNodes = new List<LSystemNode>();
                foreach (LSystemNode node in nodes)
                {
                    Vector3[] edge = new Vector3[2];
                    edge[0] = node.getParent().getVertex().Position;
                    edge[1] = node.getVertex().Position;
                    edges.Add(edge);

                    newNodes.AddRange(node.getChildren());
                }
                nodes = newNodes;
            }
        }

        /// <summary>
        /// Generates line indices and vertices with a depth-first traversal of the tree.
        /// </summary>
        public void generateLineModel()
        {
            // Nodes receive consecutive indices in visit order, so a parent's index is always set
            // before any child asks for it.
            short vertexBufferIndex = 0;
            lineVertices = new VertexLineModel[numVertices];
            List<short> indexList = new List<short>();
            Stack<LSystemNode> stack = new Stack<LSystemNode>();
            LSystemNode node = lineStructure;
            while (node != null || stack.Count > 0)
            {
                if (node != null)
                {
                    node.setLineVBufferIndex(vertexBufferIndex++);

                    VertexLineModel vertex = node.getVertex();

                    // Line vertices are the node colour (or the colour-blind grey) darkened 75%
                    // toward black.
                    if (Settings.Instance.COLOUR_BLIND_MODE)
                    {
                        vertex.Color = Color.Lerp(colorBlindLevelColor, Color.Black, 0.75f);
                    }
                    else
                    {
                        vertex.Color = Color.Lerp(vertex.Color, Color.Black, 0.75f);
                    }

                    lineVertices[node.getLineVBufferIndex()] = vertex;

                    // The root has no parent, so it adds no segment; every other node adds a
                    // two-index line from its parent.
                    if (node.getParent() != null)
                    {
                        indexList.Add(node.getParent().getLineVBufferIndex());
                        indexList.Add(node.getLineVBufferIndex());
                    }
                    
                    // The first child is followed immediately and the rest are pushed, so siblings
                    // 1..n are visited later in reverse order.
                    List<LSystemNode> nodes = node.getChildren();
                    if (nodes.Count > 0)
                    {
                        node = nodes[0];
                        for (int i = 1; i < nodes.Count; ++i)
                        {
                            stack.Push(nodes[i]);
                        }
                    }
                    else
                    {
                        node = null;
                    }
                }
                else
                {
                    node = stack.Pop();
                }
            }
            lineIndices = indexList.ToArray();
        }

        /// <summary>
        /// Generates vertices and indices with a depth-first traversal of the tree.
        /// </summary>
        public void generateFullModel()
        {
            short vertexBufferIndex = 0;
            // Two vertices per node, one for each side of the ribbon.
            vertices = new VertexFull[numVertices * 2];

            List<short> indexList = new List<short>();
            Stack<LSystemNode> stack = new Stack<LSystemNode>();
            LSystemNode node = lineStructure;
            while (node != null || stack.Count > 0)
            {
                if (node != null)
                {
                    // The visit counter is doubled. For example, the third node visited (counter
                    // 2) owns slots 4 and 5.
                    node.setVBufferIndex((ushort)(vertexBufferIndex++ * 2));
                    generateVertices(node);
                    // generateIndices reads the parent's slot, which the depth-first order has
                    // already assigned.
                    if (node.getParent() != null) generateIndices(node, indexList);
                    List<LSystemNode> nodes = node.getChildren();
                    if (nodes.Count > 0)
                    {
                        node = nodes[0];
                        for (int i = 1; i < nodes.Count; ++i)
                        {
                            stack.Push(nodes[i]);
                        }
                    }
                    else
                    {
                        node = null;
                    }
                }
                else
                {
                    node = stack.Pop();
                }
            }
            indices = indexList.ToArray();
        }

        /// <summary>
        /// Given a node, generates its shape among with appropriate normals, tangents, and binormals
        /// </summary>
        /// <param name="node">node whose vertices we should generate</param>
        private void generateVertices(LSystemNode node)
        {
            VertexLineModel lineModel = node.getVertex();
            // Half-width offset: the vector (0, 0, -thickness) rotated by the node's direction.
            // The two ribbon vertices sit at ±this offset from the node.
            Vector3 narrowing = Vector3.Transform(new Vector3(0, 0, -param.thickness), node.getDirection());
            // Leaves, and a root with a single child, get zero width, so the ribbon pinches to a
            // point there.
            if (node.getChildren().Count == 0 || (node == lineStructure && node.getChildren().Count == 1)) narrowing = Vector3.Zero;

            VertexFull v1, v2;
            v1 = new VertexFull();
            v2 = new VertexFull();

            float pathLength = node.getLengthFromRoot();
            v1.Position = lineModel.Position + narrowing;
            // 25% darker than the line colour. Colour-blind grey is not used in quirks mode.
            v1.Color = Color.Lerp((Settings.Instance.COLOUR_BLIND_MODE && !param.quirksMode) ? colorBlindLevelColor : lineModel.Color, Color.Black, 0.25f);
            v1.EffectColor = new Color(0, 0, 0, 0);
            // Across the ribbon u is 0.5 ∓ 0.5/textureStretchX; for example, a stretch of 2 gives
            // u values of 0.25 and 0.75. Along it, v grows with path length from the root.
            v1.TextureCoordinate = new Vector2(0.5f - 0.5f / param.textureStretchX, pathLength / param.textureStretchY);
            Quaternion normalTransform = node.getDirection();
            // The tangent frame blends the node's own direction with the normalised average of its
            // children's directions. Both vertices share that frame.
            if (node.getChildren().Count > 0)
            {
                Quaternion average = new Quaternion(0, 0, 0, 0);
                foreach (LSystemNode child in node.getChildren()) average += child.getDirection();
                average.Normalize();
                normalTransform += average;
                normalTransform.Normalize();
            }
            v1.Normal = Vector3.Transform(Vector3.UnitY, normalTransform);
            v1.Tangent = Vector3.Transform(Vector3.UnitZ, normalTransform);
            v1.Binormal = Vector3.Transform(Vector3.UnitX, normalTransform);

            v2.Position = lineModel.Position - narrowing;
            v2.Color = v1.Color;
            v2.EffectColor = v1.EffectColor;
            v2.TextureCoordinate = new Vector2(0.5f + 0.5f/param.textureStretchX, pathLength / param.textureStretchY);
            v2.Normal = v1.Normal;
            v2.Tangent = v1.Tangent;
            v2.Binormal = v1.Binormal;

            vertices[node.getVBufferIndex()] = v1;
            vertices[node.getVBufferIndex()+1] = v2;
        }

        /// <summary>
        /// Given a node, adds the indices of the two triangles needed to connect it with its parent.
        /// </summary>
        /// <param name="node">node whose parent connection triangles we should generate</param>
        /// <param name="indexList">list we should add these indices to</param>
        private void generateIndices(LSystemNode node, List<short> indexList)
        {
            // The 16-bit indices are read unsigned, so a pair past 32767 is stored as a negative
            // short.
            short parent1 = (short)node.getParent().getVBufferIndex();
            short parent2 = (short)(parent1 + 1);
            short current1 = (short)node.getVBufferIndex();
            short current2 = (short)(current1 + 1);
            // Triangles (parent1, parent2, current1) and (parent2, current1, current2) share the
            // parent2–current1 diagonal and together cover the quad between the two vertex pairs.
            indexList.Add(parent1);
            indexList.Add(parent2);
            indexList.Add(current1);
            indexList.Add(parent2);
            indexList.Add(current1);
            indexList.Add(current2);
        }

        /// <summary>
        /// Generates the line structure of the world using an L-System, keeping track of the total vertices generated.
        /// Also stores center of mass and extent information.
        /// </summary>
        private void generateLineStructure()
        {
            // Next() is non-negative, so the modulo always picks a valid rule for the root.
            lineStructure = new LSystemNode(rules[r.Next() % numRules], null, param.quirksMode);
            List<LSystemNode> queue = new List<LSystemNode>();
            queue.Add(lineStructure);
            int total = 1;
            float sum = 0;
            Vector3 weightedAverage = Vector3.Zero;
            Vector3 min3, max3;
            min3 = new Vector3(0, 0, 0);
            max3 = new Vector3(0, 0, 0);

            // The vertex limit is checked only between whole levels, so the final count can exceed
            // maxVertices by up to one level's worth of children.
            while (queue.Count != 0 && total < maxVertices)
            {
                List<LSystemNode> newQueue = new List<LSystemNode>();
                foreach (LSystemNode node in queue)
                {
                    List<LSystemNode> children = node.generateChildren(r, param.quirksMode);
                    foreach (LSystemNode child in children)
                    {
                        // Each edge adds its midpoint weighted by its length. For example, an edge
                        // from (0,0,0) to (2,0,0) adds (2,0,0) to the weighted sum and 2 to sum,
                        // giving a centre of (1,0,0) if it is the only edge.
                        float length = Vector3.Distance(child.getVertex().Position, node.getVertex().Position);
                        sum += length;
                        weightedAverage += (child.getVertex().Position+node.getVertex().Position) * (length/2);
                        // Minimum and maximum start at the origin and only child positions are
                        // tested, so the box always contains the origin.
                        min3.X = Math.Min(min3.X, child.getVertex().Position.X);
                        min3.Y = Math.Min(min3.Y, child.getVertex().Position.Y);
                        min3.Z = Math.Min(min3.Z, child.getVertex().Position.Z);
                        max3.X = Math.Max(max3.X, child.getVertex().Position.X);
                        max3.Y = Math.Max(max3.Y, child.getVertex().Position.Y);
                        max3.Z = Math.Max(max3.Z, child.getVertex().Position.Z);
                    }
                    newQueue.AddRange(children);
                }
                total += newQueue.Count;
                queue = newQueue;
            }
            numVertices = total;
            centerOfMass = weightedAverage / sum;
            positionalCenter = (min3 + max3) / 2;

            queue = new List<LSystemNode>();
            queue.Add(lineStructure);
            maxDistanceFromCenter = 0;
            maxDistanceFromPositionalCenter = 0;
            // A second full pass is needed because the centres are only known once the first pass
            // has finished; this pass includes the root.
            while (queue.Count > 0)
            {
                List<LSystemNode> newQueue = new List<LSystemNode>();
                foreach (LSystemNode node in queue)
                {
                    maxDistanceFromCenter = Math.Max(maxDistanceFromCenter, Vector3.Distance(node.getVertex().Position, centerOfMass));
                    maxDistanceFromPositionalCenter = Math.Max(maxDistanceFromPositionalCenter, Vector3.Distance(node.getVertex().Position, positionalCenter));
                    newQueue.AddRange(node.getChildren());
                }
                queue = newQueue;
            }
            
        }

        /// <summary>
        /// Generates L-System rules to be used in world generation.
        /// </summary>
        private void generateRules()
        {
            // Each rule rotates about an axis made by turning the X unit vector by random X and Z
            // angles, in a sequence of draws from r that the seed fixes.
            for (int i = 0; i < numRules; ++i)
            {
                // Create a direction to be rotated from
                Vector3 rotationDirection = Vector3.Transform(new Vector3(1, 0, 0),
                    Matrix.Identity *
                    Matrix.CreateRotationX((float)(rand() * 2 * Math.PI)) *
                    Matrix.CreateRotationZ((float)(rand() * 2 * Math.PI)));
                Color color;
                // Hues are evenly spaced and then shifted, with at most one wrap. For example,
                // with 4 rules, rule 2 and a colorShift of 0.9 give 0.5 + 0.9 = 1.4, which wraps
                // to 0.4.
                float hue = (float)i / (float)numRules;
                hue += param.colorShift;
                if (hue < 0) hue += 1;
                if (hue >= 1) hue -= 1;

                // Triangle waves turn the hue into RGB. Red is floored at 0.2, and green and blue
                // at 0.1.
                if (param.quirksMode)
                {
                    // Generate a color using proper components, the clamp it to [0.2, 1]
                    color = new Color(new Vector4(
                        (float)Math.Max(0.2, Math.Min(1, Math.Max(0, Math.Abs(hue*2 - 1) * 3 - 1))),
                        (float)Math.Max(0.1, Math.Min(1, Math.Max(0, Math.Abs((hue + 1f / 3f) % 1f * 2 - 1) * 3 - 1))),
                        (float)Math.Max(0.1, Math.Min(1, Math.Max(0, Math.Abs((hue + 2f / 3f) % 1f * 2 - 1) * 3 - 1))),
                        1));
                }
                else
                {
                    float range = 0.1f; // width of nice colors
                    float width = 0.4f; // width of bad colors
                    float fullwidth = range + width;
                    // Scaling by 0.8 and reflecting at 0.1 and 0.5 folds hues into that band. For
                    // example, 0.05 becomes 0.04 and then reflects to 0.16, and 0.7 becomes 0.56
                    // and then reflects to 0.44.
                    hue *= width / 0.5f;
                    if (hue < range) hue = range + (range - hue);
                    if (hue > fullwidth) hue = fullwidth + (fullwidth - hue);
                    color = new Color(new Vector4(
                        (float)Math.Max(0.2, Math.Min(1, Math.Max(0, Math.Abs(hue*2 - 1) * 3 - 1))),
                        (float)Math.Max(0.1, Math.Min(1, Math.Max(0, Math.Abs((hue + 1f / 3f) % 1f * 2 - 1) * 3 - 1))),
                        (float)Math.Max(0.1, Math.Min(2, Math.Max(0, Math.Abs((hue + 2f / 3f) % 1f * 2 - 1) * 3 - 1))),
                        1));
                }

                // The angle comes from expinv with rotationMean. Raising the length draw to 4.5
                // (1.5 in quirks mode) skews it toward 0 before uniforminv maps it.
                rules[i] = new LSystemRule(
                    Quaternion.CreateFromAxisAngle(
                        rotationDirection,
                        Utility.expinv(param.rotationMean, rand())
                    ),
                    Utility.uniforminv(param.lengthMean, param.lengthSpread, (float)Math.Pow(rand(), param.quirksMode?(3f/2f):(9f/2f))),
                    color);
            }

            for (int i = 0; i < numRules; ++i)
            {

                for (int newruleconfignum = 0; newruleconfignum < param.ruleSetsPerRule; ++newruleconfignum)
                {
                    List<LSystemRule> newRules = new List<LSystemRule>();
                    // Drawn through expinv, clamped to at most 10, and forced to 0 with a 1%
                    // chance.
                    float numChildren = -Utility.expinv(0.25f, rand());
                    numChildren = Math.Min(numChildren, 10);
                    if (rand() < 0.01) numChildren = 0;
                    // With a fractional count the loop runs up to the next whole number; for
                    // example, 2.3 yields three children at j = 0, 1 and 2.
                    for (int j = 0; j < numChildren; ++j)
                    {
                        // C#'s % keeps the sign of the dividend, so a rounded draw of -1 with 8
                        // rules gives -1, which the next line shifts to 7.
                        int newindex = (int)Math.Round(Utility.uniforminv(i, param.ruleSpread, rand())) % numRules;
                        // The first child may reuse rule i itself; later draws equal to i are
                        // redrawn.
                        if (j > 0) while (newindex == i) newindex = (int)Math.Round(Utility.uniforminv(i, param.ruleSpread, rand())) % numRules;
                        if (newindex < 0) newindex += numRules;
                        newRules.Add(rules[newindex]);
                    }
                    // Each rule set is stored with a second value drawn by expinv with mean 1.
                    rules[i].addRuleSet(newRules, Utility.expinv(1, rand()));
                }
            }
        }

        /// <summary>
        /// Uniform float in [0, 1) taken from r, so it advances the same seeded stream.
        /// </summary>
        private float rand()
        {
            return (float)r.NextDouble();
        }

        public VertexFull[] getVertices()
        {
            return vertices;
        }

        public short[] getIndices()
        {
            return indices;
        }

        public VertexLineModel[] getLineVertices()
        {
            return lineVertices;
        }

        public short[] getLineIndices()
        {
            return lineIndices;
        }

        public Vector3 getCenterOfMass()
        {
            return centerOfMass;
        }

        public float getMaxDistanceFromCenter()
        {
            return maxDistanceFromCenter;
        }

        /// <summary>
        /// Needs both the full and line models built, since it writes into both buffers. The
        /// ribbon's effect colour is the given colour darkened 25%, and its base colour moves 75%
        /// from that toward the level colour.
        /// </summary>
        public void UpdateEffectColor(LSystemNode node, Color color)
        {
            Color effectColor = Color.Lerp(color, Color.Black, 0.25f);
            Color edgeColor = Color.Lerp(effectColor, Settings.Instance.COLOUR_BLIND_MODE?colorBlindLevelColor:node.vertex.Color, 0.75f);

            vertices[node.getVBufferIndex()].Color = edgeColor;
            vertices[node.getVBufferIndex()+1].Color = edgeColor;
            vertices[node.getVBufferIndex()].EffectColor = effectColor;
            vertices[node.getVBufferIndex()+1].EffectColor = effectColor;

            // Each line channel is the larger of half the given value and a quarter of the node's
            // own value. For example, a given red of 200 against a node red of 100 gives max(100,
            // 25) = 100.
            color.R = (byte)Math.Max(color.R / 2, node.vertex.Color.R / 4);
            color.G = (byte)Math.Max(color.G / 2, node.vertex.Color.G / 4);
            color.B = (byte)Math.Max(color.B / 2, node.vertex.Color.B / 4);
            color.A = 255;
            lineVertices[node.getLineVBufferIndex()].Color = color;
        }

        /// <summary>
        /// Restores level colours over the whole tree, then asks every defender with a colour
        /// changer to refresh against the new colours.
        /// </summary>
        public void ReColor()
        {
            ReColor(lineStructure);
            foreach (Player player in LSystemGame.instance.players)
            {
                foreach(Entity entity in player.entities[Entity.DEFENDER])
                {
                    Defender defender = entity as Defender;
                    if (defender.colorChanger != null) defender.colorChanger.UpdateLevelColor();
                }
            }
        }
        /// <summary>
        /// Mid-grey that replaces every node colour while colour-blind mode is on.
        /// </summary>
        private static Color colorBlindLevelColor = new Color(128,128,128);
        
        /// <summary>
        /// Uses the same darkening as model generation, 25% for the ribbon and 75% for lines, but
        /// leaves EffectColor untouched. Each call recurses over every descendant.
        /// </summary>
        private void ReColor(LSystemNode node)
        {
            Color baseColor = Settings.Instance.COLOUR_BLIND_MODE ? colorBlindLevelColor : node.vertex.Color;
            Color effectColor = Color.Lerp(baseColor, Color.Black, 0.25f);
            vertices[node.getVBufferIndex()].Color = effectColor;
            vertices[node.getVBufferIndex()+1].Color = effectColor;

            Color edgeColor = Color.Lerp(baseColor, Color.Black, 0.75f);
            lineVertices[node.getLineVBufferIndex()].Color = edgeColor;

            foreach (LSystemNode child in node.getChildren())
            {
                ReColor(child);
            }
        }
    }
}
