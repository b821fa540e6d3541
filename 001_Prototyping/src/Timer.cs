/*
 * Counts in whole steps from a start value, adding one each time countDuration seconds of game
 * time build up while start is true, and wrapping back to the start value at the limit. Callers
 * read getCount and may change limit, step length or start between updates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Prototyping
{
    public class Timer
    {
        private int counter;
        private int timerLimit;
        private int startTime;
        private float currentTime = 0f;
        private float countDuration;
        public bool start = false;

        public Timer(int startTimeL, int timerLimitL, float countDurationL)
        {
            counter = startTimeL;
            startTime = startTimeL;
            timerLimit = timerLimitL;
            countDuration = countDurationL;
        }

        public void Update(GameTime gameTime)
        {
            if (start)
            {
                currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if(currentTime >= countDuration){
                    counter++;
                    // Subtracting carries leftover time forward, but at most one step is added per
                    // Update.
                    currentTime -= countDuration;
                }
                // With start 0 and limit 3, the count runs 0, 1, 2, then wraps to 0.
                if (counter >= timerLimit)
                {
                    counter = startTime;
                }
            }
        }

        public int getCount()
        {
            return counter;
        }

        public int getLimit()
        {
            return timerLimit;
        }

        public void resetLimit(int newLimit)
        {
            timerLimit = newLimit;
        }

        public void resetTimer(int startTimeL, int timerLimitL, float countDurationL)
        {
            counter = startTimeL;
            // Clearing leftover time makes the first new step take a full duration.
            currentTime = 0f;
            startTime = startTimeL;
            timerLimit = timerLimitL;
            countDuration = countDurationL;
        }

        public void resetCounterDuration(float newDuration)
        {
            countDuration = newDuration;
        }
        public void resetStartTime(int newStartTime)
        {
            startTime = newStartTime;
        }
    }
}
