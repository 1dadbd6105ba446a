using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    /// <summary>
    /// Settings for generating a level. The same seed with the same other values is used to
    /// regenerate a level, for example for thumbnails and previews.
    /// </summary>
    public class LSystemParameters
    {
        /// <summary>
        /// Defaults to a clock-derived seed. Callers that want a repeatable level overwrite it.
        /// </summary>
        public int seed = (int)DateTime.Now.Ticks;

        // the number of rules that will be used to generate the level.
        public int numRules = 100;

        // this is _roughly_ the number of vertices in the level.
        // it can go below this number, but I don't think it can go too much over.
        public int maxVertices = 10000;

        // this is the number of starting rule sets that are available to any given rule, +1
        public int ruleSetsPerRule = 8;

        // a weird seemingly useless thing; Originally it meant more, but these guys refused to play along :(
        // It was being used to try to make levels all the same number of, but that wasn't working too nicely.
        // I should consider removing this since it won't actually work for the levels and is kind of erroneous anyway.
        public float ruleSpread = 3.25f;

        // this could be different things depending on if quirksMode is on.
        // This it the amount that new lines will be shifted
        public float lengthMean = 13.3f;
        /// <summary>
        /// These three, with lengthMean, shape line generation; quirksMode may change how they are
        /// read.
        /// </summary>
        public float lengthSpread = 9.4f;
        public float rotationMean = 0.25f;
        /// <summary>
        /// A probability, so it is expected to stay within [0, 1].
        /// </summary>
        public float splitChance = 0.05f;

        // while actually like a level parameter, lets it non-gameplay-affecting thing.
        // they're all related to cosmetic stuff

        // underlying width of the line
        public float thickness = 1f;

        // width and height of the actual texture on the line
        public float textureStretchX = 8f;
        // this should typically be proportional to the length of the line to look good. At 1 it will look like something is wrong with the
        // underlying level, and depending on how high you make it, it can look either like a neon party or like neon death.
        public float textureStretchY = 30f;

        // shifts the colors by some amount using technicolor, in the [0, 1] range
        public float colorShift = 0;

        // toggling this will modify some of the parameters to produce "strange" results, and it will also
        // use new random numbers when it generates new ones (they are different).
        // in code, using this "Quirks mode", along with making new colors and using randombackground:
        // randomsequence n where n=0.04, randomall n where n=0.08, randomtexturestretch on,
        // randomtexturesize on, randomcolorchance n where n=0.08, unqiuesequences
        public bool quirksMode = false;
    }
}
