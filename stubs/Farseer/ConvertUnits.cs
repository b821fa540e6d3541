// Stand-in for Farseer Physics' ConvertUnits: converts between display units (pixels) and
// simulation units (meters). Without a ratio set, 100 display units make one sim unit.
using Microsoft.Xna.Framework;

namespace FarseerPhysics
{
    /// <summary>
    /// Unlike Farseer's ConvertUnits, this stub has only float and Vector2 overloads, with no int,
    /// double, Vector3 or ref forms.
    /// </summary>
    public static class ConvertUnits
    {
        private static float displayUnitsToSimUnitsRatio = 100f;
        private static float simUnitsToDisplayUnitsRatio = 1 / displayUnitsToSimUnitsRatio;

        public static void SetDisplayUnitToSimUnitRatio(float displayUnitsPerSimUnit)
        {
            displayUnitsToSimUnitsRatio = displayUnitsPerSimUnit;
            simUnitsToDisplayUnitsRatio = 1 / displayUnitsPerSimUnit;
        }

        public static float ToDisplayUnits(float simUnits)
        {
            return simUnits * displayUnitsToSimUnitsRatio;
        }

        public static Vector2 ToDisplayUnits(Vector2 simUnits)
        {
            return simUnits * displayUnitsToSimUnitsRatio;
        }

        public static float ToSimUnits(float displayUnits)
        {
            return displayUnits * simUnitsToDisplayUnitsRatio;
        }

        public static Vector2 ToSimUnits(Vector2 displayUnits)
        {
            return displayUnits * simUnitsToDisplayUnitsRatio;
        }

        public static Vector2 ToSimUnits(float x, float y)
        {
            return new Vector2(x, y) * simUnitsToDisplayUnitsRatio;
        }
    }
}
