// Stand-in for the CAD host's .NET API (not the real host): the command line. The user's answers
// are lines read from standard input; what the editor says goes to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { Cancel, OK }

    public enum SamplerStatus { OK, NoChange }

    [Flags]
    public enum UserInputControls
    {
        Accept3dCoordinates = 1,
        NullResponseAccepted = 2,
        NoZeroResponseAccepted = 4,
        NoNegativeResponseAccepted = 8
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult) { Status = status; StringResult = stringResult; }
        public PromptStatus Status { get; private set; }
        public string StringResult { get; private set; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value) : base(status, null) { Value = value; }
        public Point3d Value { get; private set; }
    }

    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, double value) : base(status, null) { Value = value; }
        public double Value { get; private set; }
    }

    public class PromptStringOptions
    {
        public PromptStringOptions(string message) { Message = message; }
        public string Message { get; set; }
        public bool AllowSpaces { get; set; }
    }

    public class KeywordCollection : List<string>
    {
        public string Default { get; set; }
    }

    public class PromptKeywordOptions
    {
        public PromptKeywordOptions(string message) { Message = message; }
        public string Message { get; set; }
        public bool AppendKeywordsToMessage { get; set; }
        public bool AllowNone { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }

    public abstract class JigPromptOptions
    {
        public string Message { get; set; }
        public UserInputControls UserInputControls { get; set; }
    }

    public class JigPromptPointOptions : JigPromptOptions { }

    public class JigPromptAngleOptions : JigPromptOptions
    {
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public double DefaultValue { get; set; }
    }

    public class JigPrompts
    {
        private readonly Editor _editor;
        internal PromptStatus Status;
        internal JigPrompts(Editor editor) { _editor = editor; }

        /// <summary>Reads "x,y" or "x,y,z"; an empty line cancels.</summary>
        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            Point3d point = new Point3d();
            string line = _editor.Ask(options.Message, text =>
            {
                string[] parts = text.Split(',');
                double[] xyz = new double[3];
                if (parts.Length < 2 || parts.Length > 3) return false;
                for (int i = 0; i < parts.Length; i++)
                    if (!Editor.TryParse(parts[i], out xyz[i])) return false;
                point = new Point3d(xyz[0], xyz[1], xyz[2]);
                return true;
            }, true);
            Status = line == null || line.Length == 0 ? PromptStatus.Cancel : PromptStatus.OK;
            return new PromptPointResult(Status, point);
        }

        /// <summary>Reads degrees and answers radians; an empty line answers the default where allowed.</summary>
        public PromptDoubleResult AcquireAngle(JigPromptAngleOptions options)
        {
            double degrees = 0;
            bool allowEmpty = (options.UserInputControls & UserInputControls.NullResponseAccepted) != 0;
            string line = _editor.Ask(options.Message, text => Editor.TryParse(text, out degrees), allowEmpty);
            Status = line == null ? PromptStatus.Cancel : PromptStatus.OK;
            // Only NullResponseAccepted is read: zero and negative angles are taken even where
            // NoZeroResponseAccepted or NoNegativeResponseAccepted is set, which AutoCAD refuses.
            double radians = line == "" ? options.DefaultValue : degrees * Math.PI / 180.0;
            return new PromptDoubleResult(Status, radians);
        }
    }

    public abstract class EntityJig
    {
        protected EntityJig(Entity entity) { Entity = entity; }
        protected Entity Entity { get; private set; }
        protected internal abstract SamplerStatus Sampler(JigPrompts prompts);
        protected internal abstract bool Update();
    }

    public class Editor
    {
        public void WriteMessage(string message) { Console.Out.Write(message); }

        /// <summary>
        /// Writes the message and reads a line until accept takes it; an empty line is answered
        /// as it is where allowEmpty is set. Null at the end of input.
        /// </summary>
        internal string Ask(string message, Func<string, bool> accept, bool allowEmpty)
        {
            while (true)
            {
                WriteMessage(message);
                string line = Console.In.ReadLine();
                if (line == null) { Console.Out.WriteLine(); return null; }
                line = line.Trim();
                if ((line.Length == 0 && allowEmpty) || (line.Length > 0 && accept(line))) return line;
            }
        }

        internal static bool TryParse(string text, out double value)
        {
            return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        public PromptResult GetString(PromptStringOptions options)
        {
            // AllowSpaces is not read: the whole trimmed line, spaces included, is the answer,
            // while AutoCAD ends the answer at a space unless AllowSpaces is set.
            string line = Ask(options.Message, text => true, true);
            return new PromptResult(line == null ? PromptStatus.Cancel : PromptStatus.OK, line);
        }

        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            KeywordCollection keywords = options.Keywords;
            string message = options.Message;
            if (options.AppendKeywordsToMessage)
                message += " [" + string.Join("/", keywords) + "]" + (string.IsNullOrEmpty(keywords.Default) ? "" : " <" + keywords.Default + ">") + ": ";
            string answer = null;
            // AllowNone is not read: an empty line is taken only where a default keyword is set
            // and is otherwise asked again, where AutoCAD with AllowNone answers
            // PromptStatus.None.
            string line = Ask(message, text => (answer = keywords.Find(k => string.Equals(k, text, StringComparison.OrdinalIgnoreCase))) != null,
                !string.IsNullOrEmpty(keywords.Default));
            if (line == null) return new PromptResult(PromptStatus.Cancel, null);
            return new PromptResult(PromptStatus.OK, line.Length == 0 ? keywords.Default : answer);
        }

        /// <summary>Asks the jig's prompt once; where the sampler answers OK, the entity is updated.</summary>
        public PromptResult Drag(EntityJig jig)
        {
            JigPrompts prompts = new JigPrompts(this);
            if (jig.Sampler(prompts) == SamplerStatus.OK) jig.Update();
            return new PromptResult(prompts.Status, null);
        }
    }
}
