/*
 * Turns the rows of a spawn-sequence table into lists of Sequence objects keyed by spawn sequence
 * id, one Sequence per row, covering a level's spawning, waiting and player-move steps.
 * DecodeLevelSequences walks the rows in order and groups them into blocks separated by rows with
 * an empty or "-1" id. It parses each cell through a small value class that stores the raw choices
 * and returns a fixed or random value on each read. Spawn points are IntGroup numbers whose first
 * digit is a group and whose remaining digits are a value, and they can be written as lists and
 * ranges. With validation on, each parsed row is checked against the LevelDesign resource named by
 * its id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// Holds one decoded row. Every column is parsed for every row, whatever the action, and a blank
/// column reads back as null; Validate then checks only the columns the action uses.
/// </summary>
public class Sequence
{
    public ActionEnumValue action = new ActionEnumValue();
    public IntValue s_amount = new IntValue();
    public StringValue s_movement = new StringValue();
    public StringValue s_zombie_type = new StringValue();
    public IntGroupCollectionValue s_spawn_pt = new IntGroupCollectionValue();
    public FloatValue s_interval_second = new FloatValue();
    public StringValue s_wait_all_dead = new StringValue();
    public FloatValue w_second = new FloatValue();
    public IntValue mp_pt = new IntValue();
    public StringValue mp_wait_finish = new StringValue();

    /// <summary>
    /// Reports problems through Debug.LogError instead of throwing. rowNumber appears only in
    /// messages, and spawnsequenceid also serves as the Resources path of the LevelDesign asset
    /// whose point numbers are checked.
    /// </summary>
    public void Validate(int rowNumber, string spawnsequenceid)
    {
        // INVALID_ACTION means the action text matched no known name, so no column checks follow.
        if (action.Value == ActionEnumValue.ACTION.INVALID_ACTION)
        {
            Debug.LogError(string.Format("Row {0} : Invalid action", rowNumber));
            return;
        }

        switch (action.Value)
        {
            case ActionEnumValue.ACTION.MOVE_PLAYER:
                {
                    // For a range this read draws a random number, but only the presence of a
                    // value matters here.
                    if (!mp_pt.Value.HasValue)
                    {
                        Debug.LogError(string.Format("Row {0} : {1} : mp_pt needs a value", rowNumber, action.Value.ToString()));
                        return;
                    }

                    // A range such as "3-5" is rejected because the move target must be one fixed
                    // point.
                    if (mp_pt.type != IntValue.TYPE.SINGLE)
                    {
                        Debug.LogError(string.Format("Row {0} : {1} : mp_pt must be a single value", rowNumber, action.Value.ToString()));
                        return;
                    }

                    // Loads the level asset named by the sequence id; it is used only to check
                    // point numbers.
                    LevelDesign levelDesign = Resources.Load<LevelDesign>(spawnsequenceid);
                    if (null == levelDesign)
                    {
                        Debug.LogError(string.Format("Row {0} : {1} : prefab for spawn sequence not found!", rowNumber, spawnsequenceid));
                        return;
                    }

                    if (!levelDesign.ValidateMovePt(mp_pt.Value.Value))
                    {
                        Debug.LogError(string.Format("Row {0} : Invalid move pt : {1}", rowNumber, mp_pt.Value.Value));
                    }
                }
                break;

            case ActionEnumValue.ACTION.SPAWN:
                {
                    // A missing amount is logged but the spawn points are still checked, so one
                    // row can report both problems.
                    if (!s_amount.Value.HasValue)
                    {
                        Debug.LogError(string.Format("Row {0} : {1} : s_amount needs a value", rowNumber, action.Value.ToString()));
                    }

                    LevelDesign levelDesign = Resources.Load<LevelDesign>(spawnsequenceid);
                    if (null == levelDesign)
                    {
                        Debug.LogError(string.Format("Row {0} : {1} : prefab for spawn sequence not found!", rowNumber, spawnsequenceid));
                        return;
                    }

                    // Repeats across entries are already removed, so a point written twice, as in
                    // "11,(11-12)", is reported at most once; a blank cell gives null and skips
                    // the check.
                    IntGroup[] spawnPts = s_spawn_pt.GetRangeOfDistinctValues();
                    if (spawnPts != null)
                    {
                        string invalidPts = string.Empty;
                        foreach (IntGroup pt in spawnPts)
                        {
                            // Each point is checked by its group and value separately, e.g. 52 as
                            // group 5, value 2; failing points are joined with spaces into one
                            // message.
                            if (!levelDesign.ValidateSpawnPt(pt.group, pt.value))
                            {
                                invalidPts = invalidPts + pt.ToString() + " ";
                            }
                        }

                        if (invalidPts != string.Empty)
                        {
                            Debug.LogError(string.Format("Row {0} : Invalid spawn pts : {1}", rowNumber, invalidPts));
                        }
                    }
                }
                break;

            case ActionEnumValue.ACTION.WAIT:
                // Only presence is checked, so a range such as "1.5-3" passes.
                if (!w_second.Value.HasValue)
                {
                    Debug.LogError(string.Format("Row {0} : {1} : w_second needs a value", rowNumber, action.Value.ToString()));
                }
                break;

            // This action and the next take no parameters, so nothing is checked for them.
            case ActionEnumValue.ACTION.WAIT_FOR_ENEMY_DEAD:
                break;

            case ActionEnumValue.ACTION.WAIT_PLAYER_MOVE:
                break;
        }
    }

    /// <summary>
    /// Parses an integer cell as either one number ("4") or an inclusive range ("3-5"), and Value
    /// returns a fresh random pick from the range on every read.
    /// </summary>
    public class IntValue
    {
        public enum TYPE
        {
            SINGLE,
            RANDOM_BETWEEN_2,
        }
        public TYPE type;

        int[] inputValues;   // 1 or 2

        public IntValue() { }

        public int[] GetInputValues()
        {
            return inputValues;
        }

        /// <summary>
        /// Gives the midpoint without randomness, e.g. "3-5" gives (3+5)/2 = 4.0 and "3-4" gives
        /// 3.5; it expects Parse to have stored values.
        /// </summary>
        public float GetAverage()
        {
            switch (type)
            {
                case TYPE.SINGLE:
                    return inputValues[0];

                case TYPE.RANDOM_BETWEEN_2:
                    return (float)(inputValues[0] + inputValues[1]) / 2;

                default:
                    throw new Exception("Invalid input type");
            }
        }

        public int? Value
        {
            get
            {
                if (inputValues == null || inputValues.Length <= 0)
                    return null;

                switch (type)
                {
                    case TYPE.SINGLE:
                        return inputValues[0];

                    case TYPE.RANDOM_BETWEEN_2:
                        // The int overload of Random.Range excludes its upper bound, hence the +1:
                        // "3-5" yields 3, 4 or 5.
                        return UnityEngine.Random.Range(inputValues[0], inputValues[1] + 1);

                    default:
                        throw new Exception("Invalid input");
                }
            }
        }

        /// <summary>
        /// Expects non-null text; blank text clears the stored values so Value becomes null. Any
        /// '-' selects range form and only the first two pieces are read; int.Parse throws
        /// FormatException for a piece that is not a whole number, which DecodeLevelSequences
        /// catches and reports.
        /// </summary>
        public void Parse(string input)
        {
            input = input.Trim();

            if (string.IsNullOrEmpty(input))
            {
                inputValues = null;
                return;
            }

            if (input.IndexOf('-') != -1)
            {
                type = TYPE.RANDOM_BETWEEN_2;

                string[] vals = input.Split(new char[] { '-' });
                inputValues = new int[2];
                inputValues[0] = int.Parse(vals[0].Trim());
                inputValues[1] = int.Parse(vals[1].Trim());

                return;
            }

            type = TYPE.SINGLE;

            inputValues = new int[] {int.Parse(input)};
        }
    }

    /// <summary>
    /// Uses the same single-or-range scheme as IntValue for decimal cells such as "0.84" or
    /// "1.5-3".
    /// </summary>
    public class FloatValue
    {
        public enum TYPE
        {
            SINGLE,
            RANDOM_BETWEEN_2,
        }
        public TYPE type;

        float[] inputValues;        // 1 or 2

        public FloatValue() { }

        public float GetAverage()
        {
            switch (type)
            {
                case TYPE.SINGLE:
                    return inputValues[0];

                case TYPE.RANDOM_BETWEEN_2:
                    // e.g. "1-2" gives 1.5.
                    return (inputValues[0] + inputValues[1]) / 2;

                default:
                    throw new Exception("Invalid input type");
            }
        }

        public float? Value
        {
            get
            {
                if (inputValues == null || inputValues.Length <= 0)
                    return null;

                switch (type)
                {
                    case TYPE.SINGLE:
                        return inputValues[0];

                    case TYPE.RANDOM_BETWEEN_2:
                        // The float overload of Random.Range includes both ends, so no +1 is
                        // needed: "1.5-3" yields any value from 1.5 to 3.
                        return UnityEngine.Random.Range(inputValues[0], inputValues[1]);

                    default:
                        throw new Exception("Invalid input");
                }
            }
        }

        public void Parse(string input)
        {
            input = input.Trim();

            if (string.IsNullOrEmpty(input))
            {
                inputValues = null;
                return;
            }

            if (input.IndexOf('-') != -1)
            {
                type = TYPE.RANDOM_BETWEEN_2;

                string[] vals = input.Split(new char[] { '-' });
                inputValues = new float[2];
                // float.Parse(string) uses the current culture, so the expected decimal separator
                // follows that culture.
                inputValues[0] = float.Parse(vals[0].Trim());
                inputValues[1] = float.Parse(vals[1].Trim());

                return;
            }

            type = TYPE.SINGLE;

            inputValues = new float[] {float.Parse(input)};
        }
    }

    /// <summary>
    /// Stores one text choice or a comma-separated list of choices. Value returns the single text,
    /// or a uniformly random entry from the list on each read.
    /// </summary>
    public class StringValue
    {
        public enum TYPE
        {
            SINGLE,
            RANDOM_RANGE
        }
        public TYPE type;

        string[] inputValues;        // 1 or more

        public StringValue() { }

        public string[] GetInputValues()
        {
            return inputValues;
        }

        public string Value
        {
            get
            {
                if (inputValues == null || inputValues.Length <= 0)
                    return null;

                switch (type)
                {
                    case TYPE.SINGLE:
                        return inputValues[0];

                    case TYPE.RANDOM_RANGE:
                        // The upper bound is excluded, so for "W,R" the index is 0 or 1.
                        int randIndex = UnityEngine.Random.Range(0, inputValues.Length);
                        return inputValues[randIndex];

                    default:
                        throw new Exception("Invalid input");
                }
            }
        }

        public void Parse(string input)
        {
            input = input.Trim();

            if (string.IsNullOrEmpty(input))
            {
                inputValues = null;
                return;
            }

            // Any comma selects list form and each piece is trimmed, so "W, R" stores "W" and "R";
            // an empty piece, as in "W,,R", is kept as an empty choice.
            if (input.IndexOf(',') != -1)
            {
                type = TYPE.RANDOM_RANGE;

                string[] vals = input.Split(new char[] { ',' });

                int numCount = vals.Length;
                inputValues = new string[numCount];
                for (int i = 0; i < numCount; ++i)
                {
                    inputValues[i] = vals[i].Trim();
                }

                return;
            }

            type = TYPE.SINGLE;

            inputValues = new string[] { input };
        }
    }

    public class ActionEnumValue
    {
        /*
        ---------------------------------------------
        | action             | optional params      |
        =============================================
        | SPAWN              | s_amount             | 
        |                    | s_zombie_type        |
        |                    | s_spawn_pt           |
        |                    | s_interval_second    |
        |                    | s_wait_all_dead      |
        ---------------------------------------------
        | WAIT               | w_second             |
        ---------------------------------------------
        | MOVE               | mp_pt                |
        |                    | mp_wait_finish       |
        ---------------------------------------------
        | WAIT_ENEMY_DEAD    | none                 |
        ---------------------------------------------
        | WAIT_MOVE_FINISH   | none                 |
        ---------------------------------------------
        */
        public enum ACTION
        {
            SPAWN,
            WAIT_FOR_ENEMY_DEAD,
            WAIT,
            MOVE_PLAYER,
            WAIT_PLAYER_MOVE,

            // Invalid
            INVALID_ACTION,
        }

        ACTION action;

        public ActionEnumValue() { }

        public ACTION Value
        {
            get
            {
                return action;
            }
        }

        /// <summary>
        /// Resets to INVALID_ACTION first, so text matching no name leaves the action invalid
        /// instead of throwing; only blank text throws. The whole upper-cased text is compared, so
        /// "wait" maps to WAIT while "WAIT_ENEMY_DEAD" matches only its own check.
        /// </summary>
        public void Parse(string input)
        {
            action = ACTION.INVALID_ACTION;

            input = input.Trim();

            if (string.IsNullOrEmpty(input))
            {
                throw new Exception("Action must not be empty!");
            }

            input = input.ToUpper();

            if (input.Equals("SPAWN"))
            {
                action = ACTION.SPAWN;
            }

            // Here and below the table names differ from the enum names: WAIT_ENEMY_DEAD, MOVE and
            // WAIT_MOVE_FINISH map to WAIT_FOR_ENEMY_DEAD, MOVE_PLAYER and WAIT_PLAYER_MOVE.
            if (input.Equals("WAIT_ENEMY_DEAD"))
            {
                action = ACTION.WAIT_FOR_ENEMY_DEAD;
            }

            if (input.Equals("WAIT"))
            {
                action = ACTION.WAIT;
            }

            if (input.Equals("MOVE"))
            {
                action = ACTION.MOVE_PLAYER;
            }

            if (input.Equals("WAIT_MOVE_FINISH"))
            {
                action = ACTION.WAIT_PLAYER_MOVE;
            }
        }
    }

    /// <summary>
    /// A spawn point written as digits, where the first digit is the group and the rest is the
    /// value. Equality and hashing use both parts, so a HashSet drops repeated points, and ordering
    /// sorts by group and then by value.
    /// </summary>
    public struct IntGroup : IEquatable<IntGroup>, IComparable<IntGroup>
    {
        public int group;
        public int value;

        /// <summary>
        /// The whole text must parse as an int and be at least two characters long, so "5" and "5a"
        /// throw FormatException. "512" becomes group 5, value 12, and "105" becomes group 1, value
        /// 5.
        /// </summary>
        public static IntGroup Parse(string input)
        {
            int number = -1;
            if (string.IsNullOrEmpty(input) || input.Length < 2 ||
                !int.TryParse(input, out number))
            {
                throw new FormatException("input string is not valid IntGroup");
            }

            IntGroup result = new IntGroup();
            result.group = int.Parse(input.Substring(0, 1));
            result.value = int.Parse(input.Substring(1));

            return result;
        }

        /// <summary>
        /// Writes the two parts back to back, e.g. group 5 and value 12 give "512".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}{1}", group, value);
        }

        override public int GetHashCode()
        {
            return (group.GetHashCode() ^ value.GetHashCode());
        }

        override public bool Equals(object other)
        {
            if (other == null)
                return false;

            if (GetType() != other.GetType())
                return false;

            IntGroup b = (IntGroup)other;
            return (group == b.group && value == b.value);
        }

        public bool Equals(IntGroup other)
        {
            return (group == other.group && value == other.value);
        }

        /// <summary>
        /// Compares the group first and the value second, so 19 sorts before 21 and before 110.
        /// </summary>
        public int CompareTo(IntGroup other)
        {
            if (group < other.group)
                return -1;

            if (group == other.group)
            {
                if (value < other.value)
                    return -1;
                else if (value == other.value)
                    return 0;
                else
                    return 1;
            }

            // group > other.group
            return 1;
        }
    }

    /// <summary>
    /// Holds a spawn-point cell made of several entries, each either a single point or a
    /// parenthesised group parsed by IntGroupValue.
    /// </summary>
    public class IntGroupCollectionValue
    {
        IntGroupValue[] value_;

        public IntGroupCollectionValue() { }

        public IntGroupValue[] Items
        {
            get
            {
                return value_;
            }
        }

        /// <summary>
        /// Zero for a blank or unparsed cell.
        /// </summary>
        public int Count
        {
            get
            {
                if (value_ == null)
                    return 0;
                else
                    return value_.Length;
            }
        }

        /**
          * Input = (11, 12),(13, 21,22, 23) , 31,21
          * Result = { 11, 12, 13, 21, 22, 23, 31 }
          */
        public IntGroup[] GetRangeOfDistinctValues()
        {
            // Returns null rather than an empty array for a blank cell, and Validate tests for
            // null. The result comes from a HashSet, so its order does not follow the input order.
            if (Items == null || Items.Length <= 0)
                return null;

            HashSet<IntGroup> set = new HashSet<IntGroup>();
            foreach (IntGroupValue igv in Items)
            {
                IntGroup[] vals = igv.GetInputValues();
                foreach (IntGroup igg in vals)
                {
                    set.Add(igg);
                }
            }

            IntGroup[] uniqueValues = new IntGroup[set.Count];
            set.CopyTo(uniqueValues);

            return uniqueValues;
        }

        /// <summary>
        /// Splits the cell into top-level entries so that commas inside parentheses stay with their
        /// group, then parses each non-empty entry.
        /// </summary>
        public void Parse(string input)
        {
            input = input.Trim();

            if (string.IsNullOrEmpty(input))
            {
                value_ = null;
                return;
            }

            List<IntGroupValue> items = new List<IntGroupValue>();

            // Each match starts at the start of the text or at a comma, and captures either a
            // whole parenthesised group or a run of non-comma characters. The leading comma is
            // part of m.Value, which is why the entry is trimmed of commas below.
            Regex enclosingParenthesesRegex = new Regex(@"(?:,|^|,)(\((?:[^\(]+|\(\))*\)|[^,]*)", RegexOptions.IgnoreCase);

            foreach (Match m in enclosingParenthesesRegex.Matches(input))
            {
                string entry = m.Value;
                entry = entry.Trim();         // Remove white spaces

                // Remove comma in the beginning or end of its string
                entry = entry.Trim(new char[] { ',' });

                entry = entry.Trim();        // Again, Remove white spaces
                // Blank matches, such as one from a trailing comma, are skipped.
                if (!string.IsNullOrEmpty(entry))
                {
                    IntGroupValue igv = new IntGroupValue();
                    igv.Parse(entry);

                    items.Add(igv);
                }
            }

            value_ = items.ToArray();
        }
    }

    // eg. (52-56),51
    public class IntGroupValue
    {
        public enum TYPE
        {
            SINGLE,
            RANDOM_GROUP,
        }
        public TYPE type;

        IntGroup[] inputValues;

        public IntGroupValue() { }

        /// <summary>
        /// Logs the stored points sorted by group and then value through IntGroup.CompareTo; it
        /// needs Parse to have stored values.
        /// </summary>
        public void DebugPrint()
        {
            List<IntGroup> debugVals = new List<IntGroup>(inputValues);
            debugVals.Sort();

            string message = string.Empty;
            foreach (IntGroup v in debugVals)
            {
                message += string.Format("{0}{1} ", v.group, v.value);
            }
            UnityEngine.Debug.Log(message);
        }

        public IntGroup[] GetInputValues()
        {
            return inputValues;
        }

        /// <summary>
        /// SINGLE returns the one point, RANDOM_GROUP returns a uniformly random point from the
        /// distinct set on each read, and the result is null when nothing was stored.
        /// </summary>
        public IntGroup? Get
        {
            get
            {
                if (inputValues == null || inputValues.Length <= 0)
                    return null;

                switch (type)
                {
                    case TYPE.SINGLE:
                        return inputValues[0];

                    case TYPE.RANDOM_GROUP:
                        int randIndex = UnityEngine.Random.Range(0, inputValues.Length);
                        return inputValues[randIndex];

                    default:
                        return null;
                }
            }
        }

        /**
         * If input = (11, 12, 21-23, 12)
         * inputValues = [11, 12, 21, 22, 23]   => Duplicates are dropped
         */
        public void Parse(string input)
        {
            input = input.Trim();

            if (string.IsNullOrEmpty(input))
            {
                inputValues = null;
                return;
            }

            // Group form needs both parentheses; otherwise the whole text is read as one point, so
            // "(52" throws in IntGroup.Parse.
            if (input.IndexOf('(') != -1 && input.IndexOf(')') != -1)
            {
                HashSet<IntGroup> groups = new HashSet<IntGroup>();

                type = TYPE.RANDOM_GROUP;

                // Strips only the outer parentheses; commas then separate the members.
                input = input.Trim(new char[] { '(' });
                input = input.Trim(new char[] { ')' });

                string[] vals = input.Split(new char[] { ',' });
                foreach (string v in vals)
                {
                    string str = v;
                    str = str.Trim();

                    if (string.IsNullOrEmpty(str))
                        continue;

                    // Detect if is RANGE : eg. 21-25
                    if (str.IndexOf('-') != -1)
                    {
                        // A range adds every value between its ends, inclusive, within one group:
                        // "52-56" adds 52 through 56, and "210-212" adds group 2 values 10, 11 and
                        // 12. If the start value exceeds the end value, nothing is added.
                        string[] vals2 = str.Split(new char[] { '-' });

                        IntGroup start = IntGroup.Parse(vals2[0].Trim());
                        IntGroup end = IntGroup.Parse(vals2[1].Trim());

                        // A range may not cross groups, so "19-21" throws.
                        if (start.group != end.group)
                        {
                            throw new FormatException("Invalid data! random range group not the same!");
                        }

                        for (int i = start.value; i <= end.value; ++i)
                        {
                            IntGroup g = new IntGroup();
                            g.group = start.group;
                            g.value = i;

                            groups.Add(g);
                        }

                        continue;
                    }

                    // Non-range
                    groups.Add( IntGroup.Parse(str) );
                }

                // Trigger TUPLE equals() and hash()!
                inputValues = new IntGroup[groups.Count];
                // The copy follows the set's own order, not the order written in the cell.
                groups.CopyTo(inputValues);

                return;
            }

            // Without parentheses the entry is exactly one point, e.g. "51".
            type = TYPE.SINGLE;

            inputValues = new IntGroup[] { IntGroup.Parse(input) };
        }
    }
}

public static class SpawnSequenceDecoder 
{
    /// <summary>
    /// Names each column in the order it is parsed; parseStageHint holds the column being parsed so
    /// an exception can be reported against it.
    /// </summary>
    public enum PARSE_STAGE_HINT
    {
        ACTION,
        S_AMOUNT,
        S_MOVEMENT,
        S_ZOMBIE_TYPE,
        S_SPAWN_PT,
        S_INTERVAL_SECOND,
        S_WAIT_ALL_DEAD,
        W_SECOND,
        MP_POINT,
        MP_WAIT_FINISH,
    }

    /// <summary>
    /// Static, so it is shared by all calls and is meaningful only inside the parse loop.
    /// </summary>
    static PARSE_STAGE_HINT parseStageHint;

    static public bool IsSpawnAmountValid(string input)
    {
        return false;
    }

    /// <summary>
    /// Parses into a throwaway instance. Blank text throws and gives false, and unknown text leaves
    /// INVALID_ACTION and also gives false; "move" gives true.
    /// </summary>
    static public bool IsActionValid(string input)
    {
        Sequence.ActionEnumValue action = new Sequence.ActionEnumValue();

        try
        {
            action.Parse(input);
        }
        catch (Exception)
        {
            return false;
        }

        return action.Value != Sequence.ActionEnumValue.ACTION.INVALID_ACTION;
    }

    /// <summary>
    /// Fills levelSequences with one Sequence per accepted row, in table order. With validate
    /// false, the first row that fails to parse stops decoding and keeps what was already built.
    /// With validate true, that row is skipped, decoding continues, and each parsed row is also
    /// checked by Sequence.Validate.
    /// </summary>
    public static void DecodeLevelSequences(List<GameDataEditor.GDESpawnSequenceData> sequenceList, out Dictionary<string, List<Sequence>> levelSequences, bool validate = false)
    {
        levelSequences = new Dictionary<string, List<Sequence>>();

        int rowCount = sequenceList.Count;

        bool isBlk3_1_Begin = true;              // Block 3.1 starts with 1st column has NO value and

        string currentLevelIDBlock = string.Empty;
        for (int i = 0; i < rowCount; ++i)
        {
            // One-based row number used in messages.
            int rowNum = i + 1;

            GameDataEditor.GDESpawnSequenceData data = sequenceList[i];
            
            /**
             * Block 3.1 transition: 
             * 
             * spawnsequenceid action s_amount s_zombie_type s_interval_second s_wait_all_dead s_spawn_pt s_spawn_range w_second mp_pt mp_wait_finish
             *    101           SPAWN           3          W                                          0.84             1                      A
             *    101           SPAWN          15          W                                          1.81             1                            A
             *                  WAIT                                                                                                      5
             *  MOVE                                                                                                                             7   1                   L
             *                                                                                                                                  0   0   105             F
             *                                                                                                                                      0   105
             *   110             SPAWN           5          W                                          0.15             2                      B
             *                                  10          W                                          0.15             2
             * 
             * We need to determine this boundary, otherwise parse will assume it's 3.2 (Inconsistent spawnSequenceID):
             * 
             *    101           SPAWN           3          W                                          0.84             1                      A
             *    101           SPAWN          15          W                                          1.81             1                            A
             *                  WAIT                                                                                                      5
             *  MOVE                                                                                                                             7   1             L
             *                                                                                                                                  0   0   105       F
             *                                                                                                                                      0   105
             *   110             SPAWN           5          W                                          0.15             2                      L
             *                                  10          W                                          0.15             2
             */
            if (string.IsNullOrEmpty(data.spawnsequenceid) || data.spawnsequenceid == "-1")
            {
                // A blank or "-1" id ends the current block and the row itself is dropped, so the
                // next row that has an id opens a new block.
                isBlk3_1_Begin = true;
                continue;
            }

            // This row begins with non-other than spawnsequenceid
            if (isBlk3_1_Begin)
            {
                // The first id in a block sets the id that every later row of the block must
                // carry. If that id already has a list from an earlier block, an error is logged
                // but the new rows still append to that list.
                currentLevelIDBlock = data.spawnsequenceid;
                isBlk3_1_Begin = false;

                // Check boundary 101 + 101
                if (levelSequences.ContainsKey(data.spawnsequenceid))
                {
                    // Print Warning!
                    Debug.LogError(string.Format("{0} : {1} -> {2}", data.Key, "Duplicated Spawn Sequence ID detected in block", data.spawnsequenceid));
                }
            }
            else            // Continuation detected!
            {
                // Case: [3.1] 101 ~ 110
                if (currentLevelIDBlock != data.spawnsequenceid)
                {
                    // Print Warning!
                    Debug.LogError(string.Format("{0} : {1} -> {2} vs. {3}", data.Key, "Possible illegal block", currentLevelIDBlock, data.spawnsequenceid));
                    
                    // A row whose id differs from its block's id is logged and dropped; e.g. ids
                    // 101, 101, 110 with no blank row between them drop the 110 row, and the block
                    // stays 101.
                    continue;
                }

            }

            // Create Linked List if not exists
            if (!levelSequences.ContainsKey(data.spawnsequenceid))
            {
                // The list is created before parsing, so an id whose rows all fail to parse still
                // appears with an empty list.
                levelSequences[data.spawnsequenceid] = new List<Sequence>();
            }

            Sequence seq = new Sequence();

            try
            {
                // The hint is set before each Parse so the catch below can name the column that
                // threw.
                parseStageHint = PARSE_STAGE_HINT.ACTION;
                seq.action.Parse(data.action);

                parseStageHint = PARSE_STAGE_HINT.S_AMOUNT;
                seq.s_amount.Parse(data.s_amount);

                parseStageHint = PARSE_STAGE_HINT.S_MOVEMENT;
                seq.s_movement.Parse(data.s_movement);

                parseStageHint = PARSE_STAGE_HINT.S_ZOMBIE_TYPE;
                seq.s_zombie_type.Parse(data.s_zombie_type);

                parseStageHint = PARSE_STAGE_HINT.S_SPAWN_PT;
                seq.s_spawn_pt.Parse(data.s_spawn_pt);

                parseStageHint = PARSE_STAGE_HINT.S_INTERVAL_SECOND;
                seq.s_interval_second.Parse(data.s_interval_second);

                parseStageHint = PARSE_STAGE_HINT.S_WAIT_ALL_DEAD;
                seq.s_wait_all_dead.Parse(data.s_wait_all_dead);

                parseStageHint = PARSE_STAGE_HINT.W_SECOND;
                seq.w_second.Parse(data.w_second);

                parseStageHint = PARSE_STAGE_HINT.MP_POINT;
                seq.mp_pt.Parse(data.mp_pt);

                parseStageHint = PARSE_STAGE_HINT.MP_WAIT_FINISH;
                seq.mp_wait_finish.Parse(data.mp_wait_finish);
            }
            catch (Exception e)
            {
                // The message pairs the one-based row with the failing column and the exception
                // text.
                Debug.LogError(string.Format("Row {0} : {1} : {2}", rowNum, parseStageHint.ToString(), e.Message));

                if (validate)
                    continue;
                else
                    break;
            }

            if (validate)
            {
                // Validate only logs, so a row that fails validation is still added below.
                seq.Validate(rowNum, data.spawnsequenceid);
            }

            levelSequences[data.spawnsequenceid].Add(seq);
        }
    }

    /// <summary>
    /// Logs one line per sequence, grouped by key. Reading Value on a range or list column draws a
    /// new random value, so the printed numbers are samples, and the spawn-point column prints only
    /// its entry count.
    /// </summary>
    public static void PrintDebug(Dictionary<int, List<Sequence>> levelSequences)
    {
        foreach (KeyValuePair<int, List<Sequence>> kv in levelSequences)
        {
            List<Sequence> seqs = kv.Value;
            for (int i = 0; i < seqs.Count; ++i)
            {
                Sequence seq = seqs[i];

                Debug.Log(String.Format("Level {0}: {1} {2} {3} {4} {5} {6} {7} {8}", 
                                        kv.Key,
                                        seq.action.Value,
                                        seq.s_amount.Value,
                                        seq.s_movement.Value,
                                        seq.s_zombie_type.Value,
                                        seq.s_spawn_pt.Count,
                                        seq.s_interval_second.Value,
                                        seq.w_second.Value,
                                        seq.mp_pt.Value
                                        )
                         );
            }
            
        }
    }
}
