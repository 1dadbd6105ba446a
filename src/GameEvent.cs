/*
 * Base for scripted game steps: subclasses do their work in Init and Update and call Complete to
 * raise the public complete flag. Init lowers the flag, so an event can be started again.
 */
using System.Windows.Forms;
using System.Security.Cryptography;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class GameEvent
    {
        public bool complete;
        public GameEvent() { }

        public virtual void Update(float deltaT)
        {

        }

        public virtual void Init()
        {
            complete = false;
        }

        protected void Complete()
        {
            complete = true;
        }
    }
}
