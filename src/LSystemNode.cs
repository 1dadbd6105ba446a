/*
 * One node of a generated L-system tree. Each node takes a length, rotation and color from its
 * rule and places its vertex at the end of a segment starting at its parent's vertex. Its
 * direction combines the parent's orientation with the rule's rotation, so turns accumulate down
 * the tree. generateChildren asks the rule for the following rules and builds one child per rule,
 * while the buffer index fields are only stored and returned here.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;



namespace LSystemSpace
{
    public class LSystemNode
    {
        public Vector3 Position
        {
            get { return vertex.Position; }
            set { vertex.Position = value; }
        }
        public VertexLineModel vertex;
        private Quaternion direction;
        private float length;

        /// <summary>
        /// Sum of segment lengths along the path, not counting the root's own segment.
        /// </summary>
        private float lengthFromRoot;
        private LSystemRule rule;
        private LSystemNode parent;

        private List<LSystemNode> children = new List<LSystemNode>();

        private ushort vbufferIndex;
        private short lineVBufferIndex;

        public LSystemNode(LSystemRule rule, LSystemNode parent, bool quirksMode)
        {
            this.rule = rule;
            this.length = rule.getLength();

            // The segment points along +X and is then rotated into place, so an identity rotation
            // extends it straight along X.
            Vector3 segment = new Vector3(length, 0, 0);

            Vector3 parentPos;
            Quaternion parentRot;
            if (parent == null)
            {
                parentPos = new Vector3(0);
                parentRot = Quaternion.Identity;
                // The root starts at the origin, so its vertex sits at the tip of its rotated
                // segment, yet its lengthFromRoot is 0; a root of length 5 with a child of length
                // 3 gives the child 3.
                this.lengthFromRoot = 0;
            }
            else
            {
                parentPos = parent.getVertex().Position;
                parentRot = parent.getDirection();
                this.lengthFromRoot = parent.lengthFromRoot + length;
            }

            // quirksMode picks the multiplication order; quaternion products do not commute, so
            // the two modes give different trees unless the rotations share an axis.
            if (quirksMode)
            {
                this.direction = rule.getRotation() * parentRot;
            }
            else
            {
                this.direction = parentRot * rule.getRotation();
            }
            this.vertex = new VertexLineModel();
            Position = Vector3.Transform(segment, this.direction) + parentPos;
            vertex.Color = rule.getColor();

            this.parent = parent;

        }

        public List<LSystemNode> generateChildren(Random r, bool quirksMode)
        {
            List<LSystemRule> nextRules = rule.generateFollowingRules(r);
            foreach (LSystemRule lr in nextRules)
            {
                // Each call appends another set of children to the same list and returns that
                // whole list, not just the new nodes.
                children.Add(new LSystemNode(lr, this, quirksMode));
            }
            return children;
        }

        public List<LSystemNode> getChildren()
        {
            return children;
        }
        public VertexLineModel getVertex()
        {
            return vertex;
        }
        public float getLength()
        {
            return length;
        }
        public float getLengthFromRoot()
        {
            return lengthFromRoot;
        }
        public Quaternion getDirection()
        {
            return direction;
        }
        public LSystemNode getParent()
        {
            return parent;
        }
        public ushort getVBufferIndex()
        {
            return vbufferIndex;
        }

        public void setVBufferIndex(ushort vbufferindex)
        {
            this.vbufferIndex = vbufferindex;
        }
        public void setLineVBufferIndex(short vbufferindex)
        {
            this.lineVBufferIndex = vbufferindex;
        }
        public short getLineVBufferIndex()
        {
            return this.lineVBufferIndex;
        }
    }


}
