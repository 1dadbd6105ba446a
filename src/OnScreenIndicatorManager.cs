/*
 * Holds on-screen indicators in two structural layers: child 0 is the back layer and child 1 the
 * front. After each update it drops any indicator whose destroyed flag is set. The constructor and
 * Clear build the same layout, including one Target indicator in the front layer. The static
 * instance holds the last-constructed manager.
 */
using Microsoft.Xna.Framework;
using System;

namespace LSystemSpace
{
    public class OnScreenIndicatorManager : UIObject//Manage all OnScreenIndicators
    {
        public static OnScreenIndicatorManager instance;

        public OnScreenIndicatorManager() : base(Vector2.Zero, Vector2.Zero, HAlign.Fill, VAlign.Fill, false, ContentType.Structural, "")
        {
            instance = this;
            InnerElements.Add(new UIObject(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Fill, UIObject.VAlign.Fill, false, ContentType.Structural, ""));
            InnerElements.Add(new UIObject(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Fill, UIObject.VAlign.Fill, false, ContentType.Structural, ""));
            Add(new OnScreenIndicator(OnScreenIndicator.Type.Target), true);
        }

        public void Add(OnScreenIndicator onScreenIndicator, bool frontLayer)
        {
            // Callers rely on both layers existing at indexes 0 and 1, which the constructor and
            // Clear set up.
            if (frontLayer)
            {
                InnerElements[1].InnerElements.Add(onScreenIndicator);
            }
            else
            {
                InnerElements[0].InnerElements.Add(onScreenIndicator);
            }
        }

        public void Clear()//Clear all OnScreenIndicators (use when a player loses or wins)
        {
            // Replaces both layers instead of emptying them, so every indicator, including the old
            // Target one, is dropped before a new one is added.
            InnerElements.Clear();
            InnerElements.Add(new UIObject(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Fill, UIObject.VAlign.Fill, false, ContentType.Structural, ""));
            InnerElements.Add(new UIObject(Vector2.Zero, Vector2.Zero, UIObject.HAlign.Fill, UIObject.VAlign.Fill, false, ContentType.Structural, ""));
            Add(new OnScreenIndicator(OnScreenIndicator.Type.Target), true);
        }

        public override void Update(float deltaT)//Check if any OnScreenIndicators should be removed
        {
            base.Update(deltaT);

            for (int k = 0; k < InnerElements.Count; k++)
            {
                for (int j = 0; j < InnerElements[k].InnerElements.Count; j++)
                {
                    OnScreenIndicator onScreenIndicator = InnerElements[k].InnerElements[j] as OnScreenIndicator;
                    if (onScreenIndicator.destroyed)
                    {
                        InnerElements[k].InnerElements.RemoveAt(j);
                        // Stepping back keeps the element that shifted into slot j from being
                        // skipped.
                        j--;
                    }
                }
            }
        }
    }
}
