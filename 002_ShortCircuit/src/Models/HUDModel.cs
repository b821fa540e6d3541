/*
 * Holds the HUD queue of collected SensorObject chips, the collected-memory snapshot and the
 * banner text, and animates and draws them. Chips are appended with a target slot from
 * GetQueueSpotCoord; UseQueue takes the front chip and ShiftItems gives the rest new slots. Update
 * eases positions and scales toward their targets each frame, and Draw renders everything through
 * a LevelView. Positions are in simulation units, converted from the pixel layout constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ShortCircuit.Models.Objects;
using FarseerPhysics;
using ShortCircuit.Views;

namespace ShortCircuit.Models
{
    public class HUDModel
    {
        public const float QUEUE_HEIGHT = 1.5f; // multiplier for queue bar
        public const float QUEUE_WIDTH = 9f;    // world units
        public const int MAX_SLOTS = 6;         // Max slots in list
        public const float SPACING_FRONT = 271.5f; // distance in pixels from 0 to first spot
        public const float SPACING_MARGIN = 21f;// pixels
        public const float Y_REG = 626f;        // pixel height
        public const float CHIP_SCALE_REGULAR = 60f; // pixels
        public const float CHIP_SCALE_FIRST = 91f; // pixels
        public List<SensorObject> queue;
        public bool isShifted;
        public Texture2D texture;
        public Texture2D gameOverTex;
        public Texture2D texBackground;
        public bool gameOverDisplay;
        public string levelnum;
        public bool snapCollected;
        public SensorObject snapshot;

        public float textPos;
        public float textDest;

        public bool isEmpty
        {
            get { return queue.Count <= 0; }
        }

        public bool isFull
        {
            get { return queue.Count >= MAX_SLOTS; }
        }

        /// <summary>
        /// The chip starts at its old screen spot, converted to simulation units, and Update eases
        /// it into the next free slot; a chip entering an empty queue targets three times its
        /// scale, later ones twice. The slot index is read before the add, so the first chip gets
        /// slot 0.
        /// </summary>
        public void AddToQueue(SensorObject chip, Vector2 origPos, Vector2 origScale)
        {
            // Convert the old screen position for anim purposes
            chip.position = ConvertUnits.ToSimUnits(origPos);
            if(isEmpty) chip.scaleDest = chip.Scale * 3;
            else chip.scaleDest = chip.Scale * 2;
            chip.overlay = true;

            chip.Destination = GetQueueSpotCoord(queue.Count);
            queue.Add(chip);
        }

        public void AddSnapshot(SensorObject snap, Vector2 origPos, Vector2 origScale)
        {
            // Convert the old screen position for anim purposes
            snap.position = ConvertUnits.ToSimUnits(origPos);
            snap.scaleDest = snap.Scale * 0.6f;
            snap.overlay = true;

            float posX = ConvertUnits.ToSimUnits(SPACING_FRONT-64.5f);
            float posY = ConvertUnits.ToSimUnits(Y_REG-606f);
            snap.Destination = new Vector2(posX, posY);
            snapshot = snap;
            snapCollected = true;
            // Target for textPos; Update slides the banner text from its start at -2 toward 0.09.
            textDest = 0.09f;
        }

        public void AddToQueueHUD(SensorObject chip)
        {
            // Builds a new chip at the source chip's destination with a 30 by 30 value converted
            // to simulation units, leaving the source chip where it is.
            SensorObject copy = new SensorObject(chip.Texture, chip.destination, ConvertUnits.ToSimUnits(30, 30), chip.Type, false, 0);
            copy.Destination = GetQueueSpotCoord(queue.Count);
            queue.Add(copy);
        }

        /// <summary>
        /// Needs a non-empty queue, since First throws on an empty list. A regenerating chip is
        /// reset to its original position and scale with its respawn timer restarted; any other
        /// chip is flagged for removal.
        /// </summary>
        public SensorType UseQueue()
        {
            SensorObject item = queue.First();

            if (item.Regenerates)
            {
                item.Overlay = false;
                item.Position = item.OriginalPos;
                item.Destination = item.OriginalPos;
                item.scaleDest = item.OriginalScale;
                item.Scale = item.OriginalScale;
                item.currentStep = 1.1f;
                item.justRespawned = true;
                item.respawnTimer = item.respawnTimerMax;
            }
            else
            {
                item.Remove = true;
            }
            queue.RemoveAt(0);

            ShiftItems();
            return item.Type;
        }

        public SensorObject Peek()
        {
            if (queue.Count == 0) return null;
            return queue.First();
        } 

        /// <summary>
        /// Peek returns null on an empty queue, so this needs at least one chip queued.
        /// </summary>
        public void DuplicateFirstChip()
        {
            AddToQueueHUD(Peek());
        }

        /// <summary>
        /// Only the list order changes; destinations keep their old slots until ShiftItems runs.
        /// With one chip it swaps with itself.
        /// </summary>
        public void SwapFirstAndLast()
        {
            SensorObject first = Peek();
            queue[0] = queue.Last();
            queue[queue.Count - 1] = first;
        }

        public void ShiftItems()
        {
            for (int i = 0; i < queue.Count; i++)
            {
                queue[i].Destination = GetQueueSpotCoord(i);
                // The front chip's scale target is multiplied by 1.5, not set: a chip added at
                // twice its scale reaches three times on moving to the front, the same factor
                // AddToQueue gives a first chip.
                if (i == 0) queue[i].scaleDest *= HUDModel.QUEUE_HEIGHT;
            }
        }

        /// <summary>
        /// Slot 0 sits at x 271.5 and y 619 pixels; slot i follows the wide first slot plus i-1
        /// regular widths and margins, so slot 2 is at 271.5 + 91 + 60 + 21 = 443.5 pixels.
        /// </summary>
        private Vector2 GetQueueSpotCoord(int i)
        {
            float x = ConvertUnits.ToSimUnits(SPACING_FRONT);
            float y = ConvertUnits.ToSimUnits(Y_REG);

            if (i == 0) // first slot
            {
                y -= ConvertUnits.ToSimUnits(7);
                return new Vector2(x, y);
            }

            // Move to the correct x coord for future slots
            x += ConvertUnits.ToSimUnits(CHIP_SCALE_FIRST + (CHIP_SCALE_REGULAR * (i - 1)) + (SPACING_MARGIN * (i - 1)));
            return new Vector2(x, y);
        }

        public HUDModel(ContentManager content, string level)
        {
            queue = new List<SensorObject>();
            texture = content.Load<Texture2D>("images\\queue");
            texBackground = content.Load<Texture2D>("images\\TextBackground");
            gameOverDisplay = false;
            levelnum = level;
            snapCollected = false;
            // -2 keeps the banner text well left of its shown position until AddSnapshot sets a
            // destination.
            textPos = -2.0f;
            textDest = textPos;
        }


        /// <summary>
        /// Only the queue and the game-over flag are cleared; the snapshot, banner position and
        /// level text stay.
        /// </summary>
        public void Reset()
        {
            queue = new List<SensorObject>();
            gameOverDisplay = false;
        }

        public void Update(float dt)
        {
            foreach (SensorObject chip in queue)
            {
                // Each frame closes MoveSpeed times dt of the gap to the target position and
                // scale, so chips slow as they arrive.
                chip.position.X += ((chip.destination.X - chip.position.X) * chip.MoveSpeed * dt);
                chip.position.Y += ((chip.destination.Y - chip.position.Y) * chip.MoveSpeed * dt);

                chip.scale.X += ((chip.scaleDest.X - chip.scale.X) * chip.MoveSpeed * dt);
                chip.scale.Y += ((chip.scaleDest.Y - chip.scale.Y) * chip.MoveSpeed * dt);
            }
            if (snapCollected)
            {
                snapshot.position.X += ((snapshot.destination.X - snapshot.position.X) * snapshot.MoveSpeed * dt);
                snapshot.position.Y += ((snapshot.destination.Y - snapshot.position.Y) * snapshot.MoveSpeed * dt);

                snapshot.scale.X += ((snapshot.scaleDest.X - snapshot.scale.X) * snapshot.MoveSpeed * dt);
                snapshot.scale.Y += ((snapshot.scaleDest.Y - snapshot.scale.Y) * snapshot.MoveSpeed * dt);
                textPos += (textDest - textPos) * 13 * dt;
            }
        }

        public void Draw(LevelView canvas)
        {
            // Scale factors that stretch the bar texture to 9 by 1.5 world units whatever its
            // pixel size.
            float x = QUEUE_WIDTH / texture.Width;
            float y = HUDModel.QUEUE_HEIGHT / texture.Height;
            canvas.DrawHUD2(texture, Color.White, new Vector2(x, y), 0f);

            foreach (SensorObject chip in queue)
            {
                canvas.DrawSprite(chip.texture, Color.White, chip.position, chip.scale, 0f);
            }
            if (snapCollected)
            {
                canvas.DrawSprite(texBackground, Color.White, new Vector2(textPos + 0.4f, 0.2f), new Vector2(0.0345f, 0.003f), 0);
                canvas.DrawText("Memory Collected!", Color.Yellow, new Vector2(textPos, 0.1f), new Vector2(0.0015f));
                canvas.DrawSprite(snapshot.texture, Color.White, snapshot.position, new Vector2(snapshot.scale.X*10, snapshot.scale.Y), 0, SpriteEffects.None, 10);
            }

            // A three-character level string loses its first character, so "012" becomes "12"; the
            // field itself changes, so this happens only once.
            if (levelnum.Length == 3)
                levelnum = levelnum.Substring(1);
            canvas.DrawText(levelnum, Color.White, new Vector2(164f / 400f, 573f / 100f), new Vector2(0.007f, 0.0081f));
        }
    }
}
