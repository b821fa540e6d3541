/*
 * Holds a piece of on-screen text as public fields: the string, its scale, font name, colour and
 * x, y position, each filled directly by the constructor.
 */
using System;
using Microsoft.Xna.Framework;

namespace ShortCircuit.Models.Objects
{
    public class Text
    {
        #region Instance Variables
        public String text;
        public float scale;
        public String font;
        public Color color;
        public float x;
        public float y;
        #endregion

        #region Constructors

        public Text(String t, float s, String f, Color c, float x, float y)
        {
            text = t;
            scale = s;
            font = f;
            color = c;
            this.x = x;
            this.y = y;
        }
        #endregion




    }
}
