/*
 * Names the gde_data keys for rounds, weapons, active skills and passive skills as enums, and
 * converts between those names and the enum values.
 */
using System;
namespace GameDataEditor
{
    /// <summary>
    /// Enum names equal the data keys in gde_data, so ToString and Parse convert between them.
    /// </summary>
    public static class Enums
    {
        public enum Round { level1, level2, level3, level4, level5, level6 }
        public enum Weapon { weapon1, weapon2 }
        public enum ActiveSkill { activeskill1, activeskill2, activeskill3, activeskill4 }
        public enum PassiveSkill { passiveskill1, passiveskill2, passiveskill3, passiveskill4 }
        public enum ResourceMode { LOCAL, REMOTE }

        public static Round RoundEnumFromString(string value)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name not in
            // Round. A numeric string also parses: "3" gives level4.
            return (Round)Enum.Parse(typeof(Round), value);
        }

        public static ActiveSkill ActiveSkillEnumFromString(string value)
        {
            return (ActiveSkill)Enum.Parse(typeof(ActiveSkill), value);
        }

        public static string PassiveSkillEnumToString(PassiveSkill value)
        {
            return value.ToString();
        }
    }
}
