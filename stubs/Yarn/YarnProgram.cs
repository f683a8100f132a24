// Stand-in for YarnProgram of Yarn Spinner 1.x, read from Yarn text here (the library and its compiler are not available).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Yarn;

namespace Yarn.Unity
{
    /// <summary>
    /// The nodes of one or more .yarn files, ready for a DialogueRunner (see DialogueRunner.Add and
    /// yarnScripts).
    ///
    /// Text form (Yarn 1): each node has header lines ("title: Name", "tags: a b", others
    /// ignored), "---", its body, and "===". The body has lines of text ("Speaker: text" is kept
    /// whole), options "[[Text|Node]]" shown when the node's body ends, jumps "[[Node]]",
    /// "&lt;&lt;set $var to expr&gt;&gt;", "&lt;&lt;if expr&gt;&gt;" / "&lt;&lt;elseif expr&gt;&gt;" /
    /// "&lt;&lt;else&gt;&gt;" / "&lt;&lt;endif&gt;&gt;", other "&lt;&lt;commands&gt;&gt;",
    /// and "//" comments.
    /// </summary>
    public class YarnProgram
    {
        /// <summary>
        /// Here this is a plain class whose nodes are parsed from text at run time; in Yarn Spinner
        /// 1.x, YarnProgram is a ScriptableObject asset that holds a program compiled by the
        /// importer, and its name comes from the Unity object.
        /// </summary>
        public string name = "";

        internal readonly Dictionary<string, YarnNode> nodes = new Dictionary<string, YarnNode>();

        // Host-side: parses Yarn text; a malformed script throws FormatException naming the line.
        public static YarnProgram FromText(string text, string name = "")
        {
            var program = new YarnProgram { name = name ?? "" };
            YarnParser.Parse(text, name, program);
            return program;
        }

        // Host-side: reads every *.yarn file of a folder (sorted by name) into one program; a
        // relative path is taken from AppContext.BaseDirectory, e.g. FromFolder("Dialogue").
        public static YarnProgram FromFolder(string path)
        {
            string full = Path.IsPathRooted(path) ? path : Path.Combine(AppContext.BaseDirectory, path);
            var program = new YarnProgram { name = Path.GetFileName(full.TrimEnd('/', '\\')) };
            var files = Directory.GetFiles(full, "*.yarn");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var file in files)
            {
                YarnParser.Parse(File.ReadAllText(file), Path.GetFileName(file), program);
            }
            return program;
        }
    }

    internal enum YarnOp
    {
        Line,           // Text: the line
        Command,        // Text: the command without << >>
        Set,            // Text: variable name; Expression: new value
        Option,         // Text: option text; Target: node
        Jump,           // Target: node
        JumpIfFalse,    // Expression: condition; Index: where to go when false
        Goto            // Index: where to go
    }

    internal sealed class YarnInstruction
    {
        public YarnOp Op;
        public string Text;
        public string Target;
        public YarnExpression Expression;
        public int Index;
    }

    internal sealed class YarnNode
    {
        public string Title;
        public List<string> Tags = new List<string>();
        public List<YarnInstruction> Code = new List<YarnInstruction>();
    }

    /// <summary>
    /// Turns Yarn text into nodes of flat instructions; if-blocks become conditional jumps.
    /// </summary>
    internal static class YarnParser
    {
        private static readonly Regex OptionPattern = new Regex(@"\[\[(.*?)\]\]");
        private static readonly Regex SetPattern = new Regex(@"^set\s+(\$[A-Za-z0-9_.]+)\s*(?:to|=)\s*(.+)$", RegexOptions.IgnoreCase);

        private sealed class IfBlock
        {
            public int PendingCondition = -1;   // JumpIfFalse of the branch being read
            public List<int> JumpsToEnd = new List<int>();
            public bool SeenElse;
        }

        public static void Parse(string text, string source, YarnProgram program)
        {
            string[] lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            int i = 0;
            while (i < lines.Length)
            {
                // Headers up to "---"
                var node = new YarnNode();
                bool sawHeader = false;
                while (i < lines.Length && lines[i].Trim() != "---")
                {
                    string header = lines[i].Trim();
                    i++;
                    if (header.Length == 0 || header.StartsWith("//"))
                    {
                        continue;
                    }
                    sawHeader = true;
                    int colon = header.IndexOf(':');
                    if (colon < 0)
                    {
                        throw Error(source, i, "expected a header line like 'title: Name'");
                    }
                    string key = header.Substring(0, colon).Trim().ToLowerInvariant();
                    string value = header.Substring(colon + 1).Trim();
                    if (key == "title")
                    {
                        node.Title = value;
                    }
                    else if (key == "tags")
                    {
                        node.Tags.AddRange(value.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries));
                    }
                }
                if (i >= lines.Length)
                {
                    if (sawHeader)
                    {
                        throw Error(source, i, "node headers without '---'");
                    }
                    break;
                }
                if (string.IsNullOrEmpty(node.Title))
                {
                    throw Error(source, i, "a node without 'title:'");
                }
                i++; // past ---

                var ifs = new Stack<IfBlock>();
                bool closed = false;
                while (i < lines.Length)
                {
                    string line = lines[i].Trim();
                    i++;
                    if (line == "===")
                    {
                        closed = true;
                        break;
                    }
                    if (line.Length == 0 || line.StartsWith("//"))
                    {
                        continue;
                    }
                    ParseBodyLine(line, node, ifs, source, i);
                }
                if (!closed)
                {
                    throw Error(source, i, "node '" + node.Title + "' has no closing '==='");
                }
                if (ifs.Count > 0)
                {
                    throw Error(source, i, "node '" + node.Title + "' has an <<if>> without <<endif>>");
                }
                if (program.nodes.ContainsKey(node.Title))
                {
                    throw Error(source, i, "a second node named '" + node.Title + "'");
                }
                program.nodes.Add(node.Title, node);
            }
        }

        private static void ParseBodyLine(string line, YarnNode node, Stack<IfBlock> ifs, string source, int lineNumber)
        {
            var code = node.Code;
            if (line.StartsWith("<<") && line.EndsWith(">>"))
            {
                string inner = line.Substring(2, line.Length - 4).Trim();
                string word = inner.Split(new[] { ' ', '\t' }, 2)[0];
                string rest = inner.Length > word.Length ? inner.Substring(word.Length).Trim() : "";
                try
                {
                    switch (word.ToLowerInvariant())
                    {
                        case "if":
                        {
                            var block = new IfBlock();
                            block.PendingCondition = code.Count;
                            code.Add(new YarnInstruction { Op = YarnOp.JumpIfFalse, Expression = YarnExpression.Parse(rest) });
                            ifs.Push(block);
                            return;
                        }
                        case "elseif":
                        {
                            var block = OpenBlock(ifs, source, lineNumber, word);
                            block.JumpsToEnd.Add(code.Count);
                            code.Add(new YarnInstruction { Op = YarnOp.Goto });
                            code[block.PendingCondition].Index = code.Count;
                            block.PendingCondition = code.Count;
                            code.Add(new YarnInstruction { Op = YarnOp.JumpIfFalse, Expression = YarnExpression.Parse(rest) });
                            return;
                        }
                        case "else":
                        {
                            var block = OpenBlock(ifs, source, lineNumber, word);
                            block.JumpsToEnd.Add(code.Count);
                            code.Add(new YarnInstruction { Op = YarnOp.Goto });
                            code[block.PendingCondition].Index = code.Count;
                            block.PendingCondition = -1;
                            block.SeenElse = true;
                            return;
                        }
                        case "endif":
                        {
                            var block = OpenBlock(ifs, source, lineNumber, word);
                            ifs.Pop();
                            if (block.PendingCondition >= 0)
                            {
                                code[block.PendingCondition].Index = code.Count;
                            }
                            foreach (int jump in block.JumpsToEnd)
                            {
                                code[jump].Index = code.Count;
                            }
                            return;
                        }
                        case "set":
                        {
                            var match = SetPattern.Match(inner);
                            if (!match.Success)
                            {
                                throw Error(source, lineNumber, "expected <<set $variable to value>>");
                            }
                            code.Add(new YarnInstruction { Op = YarnOp.Set, Text = match.Groups[1].Value, Expression = YarnExpression.Parse(match.Groups[2].Value) });
                            return;
                        }
                        default:
                            code.Add(new YarnInstruction { Op = YarnOp.Command, Text = inner });
                            return;
                    }
                }
                catch (FormatException e) when (!e.Message.StartsWith(source + ":"))
                {
                    throw Error(source, lineNumber, e.Message);
                }
            }

            var options = OptionPattern.Matches(line);
            if (options.Count > 0)
            {
                foreach (Match option in options)
                {
                    string body = option.Groups[1].Value;
                    int bar = body.IndexOf('|');
                    if (bar < 0)
                    {
                        code.Add(new YarnInstruction { Op = YarnOp.Jump, Target = body.Trim() });
                    }
                    else
                    {
                        code.Add(new YarnInstruction { Op = YarnOp.Option, Text = body.Substring(0, bar).Trim(), Target = body.Substring(bar + 1).Trim() });
                    }
                }
                return;
            }

            // Any other text becomes one Line, so this stub keeps a line that starts with "->" as
            // text. Yarn Spinner 1.x reads such a line as a shortcut option. This stub also keeps
            // "#tag" words at the end of a line inside the text, where Yarn Spinner 1.x takes them
            // out as line tags.
            code.Add(new YarnInstruction { Op = YarnOp.Line, Text = line });
        }

        private static IfBlock OpenBlock(Stack<IfBlock> ifs, string source, int lineNumber, string word)
        {
            if (ifs.Count == 0 || (ifs.Peek().SeenElse && word.ToLowerInvariant() != "endif"))
            {
                throw Error(source, lineNumber, "<<" + word + ">> without a matching <<if>>");
            }
            return ifs.Peek();
        }

        private static FormatException Error(string source, int lineNumber, string message)
        {
            return new FormatException(source + ":" + lineNumber + ": " + message);
        }
    }
}
