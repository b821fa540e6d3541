/*
 * Builds the level menu from the XML files in the content Levels folder and hands per-frame
 * updating and drawing to MenuModel. The constructor stores the ContentManager before it calls
 * InitializeLevels, which needs its RootDirectory. Level names are parsed from the file names,
 * sorted by number and added to the menu, and then the per-level status arrays are sized to match.
 * Update and Draw only pass the work on to the menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.IO;
using ShortCircuit.Models;
using ShortCircuit.Views;


namespace ShortCircuit.Controllers
{
    class MenuController
    {
        public MenuModel menu;
        public List<string> levels;
        public List<string> snapshotLevelsPlayed;
        private ContentManager cm;

        public MenuController(Game game, ContentManager manager)
        {
            menu = new MenuModel(manager);
            cm = manager;

            levels = new List<string>();
            snapshotLevelsPlayed = new List<string>();

            InitializeLevels();
            menu.paused = false;
        }

        public void InitializeLevels()
        {
            // The path is built from the executable's base directory, so the level list does not
            // depend on the working directory.
            string levelPath = Path.Combine(AppContext.BaseDirectory, cm.RootDirectory, "Levels");
            int beginIndex, length;

            //iterate through every file in the Levels folder
            string[] levelFiles = Directory.GetFiles(levelPath);
            string[] levelNames = new string[levelFiles.Length];
            int count = 0;
            foreach (string levelFile in levelFiles)
            {
                // Takes the text between the first "level" in the full path and "xml", dropping
                // the dot. For a file ending in level12.xml, beginIndex lands on "1", length is 3,
                // and Substring(beginIndex, 2) gives "12".
                beginIndex = levelFile.IndexOf("level") + 5;
                length = levelFile.IndexOf("xml") - beginIndex;

                levelNames[count] = levelFile.Substring(beginIndex, length - 1);
                count++;
            }
            
            Array.Sort(levelNames, new Comparer());//sort so it's ordered by level num

            foreach (string level in levelNames)
            {
                menu.AddLevel(level);
            }

            // These arrays are sized from menu.levelRects.Count after every level has been added.
            // Completion flags therefore start all false and share their indices with those
            // entries.
            menu.levelsCompleted = new bool[menu.levelRects.Count];

            // Every level starts with its blip flag set to true.
            menu.blipLevels = new bool[menu.levelRects.Count];
            for (int i = 0; i < menu.blipLevels.Length; i++)
                menu.blipLevels[i] = true;
            menu.checkboxes = new Rectangle[menu.levelRects.Count];
        }
        /// <summary>
        /// Orders level names by integer value, so "10" comes after "9" rather than before "2" as a
        /// text sort would place it. int.Parse throws on any name that isn't a whole number.
        /// </summary>
        private class Comparer : System.Collections.IComparer
        {
            int System.Collections.IComparer.Compare(Object a, Object b)
            {
                string x = (string)a;
                string y = (string)b;

                int xa = int.Parse(x);
                int ya = int.Parse(y);

                if (xa > ya)
                {
                    return 1;
                }
                else if (xa == ya)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
        }


        public void Update(InputController input, float dt)
        {
            menu.Update(input, dt);
        }
        public void Draw(LevelView canvas)
        {
            // The whole menu is drawn inside one alpha-blended sprite pass, which this method
            // opens and closes.
            canvas.BeginSpritePass(BlendState.AlphaBlend);
            menu.Draw(canvas);
            canvas.EndSpritePass();
        }
    }
}
