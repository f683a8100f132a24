// Part of the Yarn Spinner 1.x stand-in: expressions of <<if>> and <<set>> (the library is not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Yarn
{
    /// <summary>
    /// Where an expression reads $variables and calls functions when it is evaluated.
    /// </summary>
    internal interface IExpressionContext
    {
        Value GetVariable(string name);
        Value CallFunction(string name, Value[] parameters);
    }

    /// <summary>
    /// A parsed expression: literals, $variables, function calls, not/and/or/xor, comparisons
    /// (is, ==, !=, &lt;, &gt;, &lt;=, &gt;= and their word forms) and + - * / %.
    /// </summary>
    internal sealed class YarnExpression
    {
        private readonly Func<IExpressionContext, Value> evaluate;

        private YarnExpression(Func<IExpressionContext, Value> evaluate)
        {
            this.evaluate = evaluate;
        }

        public Value Evaluate(IExpressionContext context)
        {
            return evaluate(context);
        }

        /// <summary>
        /// Expressions are parsed once, when the script loads, into nested closures that run
        /// against the context each time Evaluate is called; Yarn Spinner 1.x instead compiles them
        /// ahead of time into bytecode that its virtual machine runs.
        /// </summary>
        public static YarnExpression Parse(string source)
        {
            var parser = new Parser(Tokenize(source), source);
            var root = parser.ParseOr();
            if (!parser.AtEnd)
            {
                throw new FormatException("Unexpected '" + parser.Peek + "' in expression: " + source);
            }
            return new YarnExpression(root);
        }

        // ------------------------------------------------------------------
        // Tokens: numbers, "strings" (kept with a leading quote), $variables, words, operators
        // ------------------------------------------------------------------

        private static List<string> Tokenize(string text)
        {
            var tokens = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '"')
                {
                    var sb = new StringBuilder("\"");
                    i++;
                    while (i < text.Length && text[i] != '"')
                    {
                        if (text[i] == '\\' && i + 1 < text.Length)
                        {
                            i++;
                        }
                        sb.Append(text[i]);
                        i++;
                    }
                    if (i >= text.Length)
                    {
                        throw new FormatException("Unterminated string in expression: " + text);
                    }
                    i++;
                    tokens.Add(sb.ToString());
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    int start = i;
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                    {
                        i++;
                    }
                    tokens.Add(text.Substring(start, i - start));
                }
                else if (c == '$' || char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    i++;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.'))
                    {
                        i++;
                    }
                    tokens.Add(text.Substring(start, i - start));
                }
                else
                {
                    string two = i + 1 < text.Length ? text.Substring(i, 2) : null;
                    if (two == "==" || two == "!=" || two == "<=" || two == ">=" || two == "&&" || two == "||")
                    {
                        tokens.Add(two);
                        i += 2;
                    }
                    else if ("<>!+-*/%(),=^".IndexOf(c) >= 0)
                    {
                        tokens.Add(c.ToString());
                        i++;
                    }
                    else
                    {
                        throw new FormatException("Unexpected character '" + c + "' in expression: " + text);
                    }
                }
            }
            return tokens;
        }

        private sealed class Parser
        {
            private readonly List<string> tokens;
            private readonly string source;
            private int position;

            public Parser(List<string> tokens, string source)
            {
                this.tokens = tokens;
                this.source = source;
            }

            public bool AtEnd { get { return position >= tokens.Count; } }
            public string Peek { get { return AtEnd ? null : tokens[position]; } }

            private bool Accept(params string[] options)
            {
                if (AtEnd)
                {
                    return false;
                }
                foreach (var option in options)
                {
                    if (string.Equals(tokens[position], option, StringComparison.OrdinalIgnoreCase))
                    {
                        position++;
                        return true;
                    }
                }
                return false;
            }

            private string Next()
            {
                if (AtEnd)
                {
                    throw new FormatException("Expression ends too early: " + source);
                }
                return tokens[position++];
            }

            public Func<IExpressionContext, Value> ParseOr()
            {
                var left = ParseAnd();
                while (true)
                {
                    if (Accept("or", "||"))
                    {
                        var l = left; var r = ParseAnd();
                        left = ctx => new Value(l(ctx).AsBool || r(ctx).AsBool);
                    }
                    else if (Accept("xor", "^"))
                    {
                        var l = left; var r = ParseAnd();
                        left = ctx => new Value(l(ctx).AsBool ^ r(ctx).AsBool);
                    }
                    else
                    {
                        return left;
                    }
                }
            }

            private Func<IExpressionContext, Value> ParseAnd()
            {
                var left = ParseEquality();
                while (Accept("and", "&&"))
                {
                    var l = left; var r = ParseEquality();
                    left = ctx => new Value(l(ctx).AsBool && r(ctx).AsBool);
                }
                return left;
            }

            private Func<IExpressionContext, Value> ParseEquality()
            {
                var left = ParseComparison();
                while (true)
                {
                    if (Accept("is", "==", "eq", "="))
                    {
                        var l = left; var r = ParseComparison();
                        left = ctx => new Value(l(ctx).Equals(r(ctx)));
                    }
                    else if (Accept("!=", "neq"))
                    {
                        var l = left; var r = ParseComparison();
                        left = ctx => new Value(!l(ctx).Equals(r(ctx)));
                    }
                    else
                    {
                        return left;
                    }
                }
            }

            private Func<IExpressionContext, Value> ParseComparison()
            {
                var left = ParseSum();
                while (true)
                {
                    var l = left;
                    if (Accept("<=", "lte"))
                    {
                        var r = ParseSum();
                        left = ctx => new Value(l(ctx).AsNumber <= r(ctx).AsNumber);
                    }
                    else if (Accept(">=", "gte"))
                    {
                        var r = ParseSum();
                        left = ctx => new Value(l(ctx).AsNumber >= r(ctx).AsNumber);
                    }
                    else if (Accept("<", "lt"))
                    {
                        var r = ParseSum();
                        left = ctx => new Value(l(ctx).AsNumber < r(ctx).AsNumber);
                    }
                    else if (Accept(">", "gt"))
                    {
                        var r = ParseSum();
                        left = ctx => new Value(l(ctx).AsNumber > r(ctx).AsNumber);
                    }
                    else
                    {
                        return left;
                    }
                }
            }

            private Func<IExpressionContext, Value> ParseSum()
            {
                var left = ParseProduct();
                while (true)
                {
                    var l = left;
                    if (Accept("+"))
                    {
                        var r = ParseProduct();
                        left = ctx =>
                        {
                            Value a = l(ctx), b = r(ctx);
                            // Text joins when either side is a string, numbers add otherwise.
                            if (a.type == Value.Type.String || b.type == Value.Type.String)
                            {
                                return new Value(a.AsString + b.AsString);
                            }
                            return new Value(a.AsNumber + b.AsNumber);
                        };
                    }
                    else if (Accept("-"))
                    {
                        var r = ParseProduct();
                        left = ctx => new Value(l(ctx).AsNumber - r(ctx).AsNumber);
                    }
                    else
                    {
                        return left;
                    }
                }
            }

            private Func<IExpressionContext, Value> ParseProduct()
            {
                var left = ParseUnary();
                while (true)
                {
                    var l = left;
                    if (Accept("*"))
                    {
                        var r = ParseUnary();
                        left = ctx => new Value(l(ctx).AsNumber * r(ctx).AsNumber);
                    }
                    else if (Accept("/"))
                    {
                        var r = ParseUnary();
                        left = ctx => new Value(l(ctx).AsNumber / r(ctx).AsNumber);
                    }
                    else if (Accept("%"))
                    {
                        var r = ParseUnary();
                        left = ctx => new Value(l(ctx).AsNumber % r(ctx).AsNumber);
                    }
                    else
                    {
                        return left;
                    }
                }
            }

            private Func<IExpressionContext, Value> ParseUnary()
            {
                if (Accept("not", "!"))
                {
                    var operand = ParseUnary();
                    return ctx => new Value(!operand(ctx).AsBool);
                }
                if (Accept("-"))
                {
                    var operand = ParseUnary();
                    return ctx => new Value(-operand(ctx).AsNumber);
                }
                return ParsePrimary();
            }

            private Func<IExpressionContext, Value> ParsePrimary()
            {
                string token = Next();
                if (token == "(")
                {
                    var inner = ParseOr();
                    if (!Accept(")"))
                    {
                        throw new FormatException("Missing ')' in expression: " + source);
                    }
                    return inner;
                }
                if (token.StartsWith("\""))
                {
                    var text = new Value(token.Substring(1));
                    return ctx => text;
                }
                if (char.IsDigit(token[0]) || token[0] == '.')
                {
                    var number = new Value(float.Parse(token, NumberStyles.Float, CultureInfo.InvariantCulture));
                    return ctx => number;
                }
                if (token[0] == '$')
                {
                    return ctx => ctx.GetVariable(token);
                }
                switch (token.ToLowerInvariant())
                {
                    case "true": { var v = new Value(true); return ctx => v; }
                    case "false": { var v = new Value(false); return ctx => v; }
                    case "null": return ctx => Value.NULL;
                }
                if (char.IsLetter(token[0]) || token[0] == '_')
                {
                    // A function call: name(arg, arg, ...)
                    if (!Accept("("))
                    {
                        throw new FormatException("Unknown word '" + token + "' in expression: " + source);
                    }
                    var arguments = new List<Func<IExpressionContext, Value>>();
                    if (!Accept(")"))
                    {
                        do
                        {
                            arguments.Add(ParseOr());
                        }
                        while (Accept(","));
                        if (!Accept(")"))
                        {
                            throw new FormatException("Missing ')' after the arguments of " + token + " in: " + source);
                        }
                    }
                    return ctx =>
                    {
                        var values = new Value[arguments.Count];
                        for (int i = 0; i < values.Length; i++)
                        {
                            values[i] = arguments[i](ctx);
                        }
                        return ctx.CallFunction(token, values);
                    };
                }
                throw new FormatException("Unexpected '" + token + "' in expression: " + source);
            }
        }
    }
}
