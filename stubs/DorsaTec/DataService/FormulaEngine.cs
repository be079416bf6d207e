// Stand-in for the terminal's data server (part of DorsaTec.DataService): "$-CFun", the formulas of
// a user indicator worked out for each security of $secucode. Lines "$#id=ind('CODE@p1@p2','v1','v2')"
// take an indicator's values with those parameters; lines "$#id=<formula>" combine them ([id]
// references, + - * / ^, parentheses, LOG10, ABS, and the group functions Sum(x,Groupby([g])) and
// RD(x,Groupby([g])) - the group's total and mean); $pickIndicate names the results to send. The
// reply is one table: the code, then a column per result named by its id.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace DorsaTec.DataService
{
    public class FormulaEngine
    {
        private readonly DataStore store;
        private readonly IndicatorService indicators;
        private readonly ValueEngine values;

        public FormulaEngine(DataStore store, IndicatorService indicators, ValueEngine values)
        {
            this.store = store;
            this.indicators = indicators;
            this.values = values;
        }

        /// <summary>The evaluation of one request: the codes, and each id's value per code.</summary>
        private class Context
        {
            public List<string> Codes;
            public Dictionary<string, Dictionary<string, object>> Results = new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);
            /// <summary>The formulas not yet worked out, by id; worked out when first referred to,
            /// so a line may refer to one written after it.</summary>
            public Dictionary<string, Func<Dictionary<string, object>>> Pending = new Dictionary<string, Func<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);

            public Dictionary<string, object> Result(string id)
            {
                Dictionary<string, object> result;
                if (Results.TryGetValue(id, out result)) return result;
                Func<Dictionary<string, object>> pending;
                if (!Pending.TryGetValue(id, out pending)) return null;
                Pending.Remove(id);
                Results[id] = new Dictionary<string, object>();
                return Results[id] = pending();
            }
        }

        public DataSet Run(IndicatorRequest req)
        {
            var ctx = new Context();
            ctx.Codes = (req.Header("secucode") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToList();
            string range = req.Header("BaseSecuRange");
            if (!string.IsNullOrEmpty(range))
                foreach (SecurityInfo m in store.Members(range, store.LastDate))
                    if (!ctx.Codes.Contains(m.Code)) ctx.Codes.Add(m.Code);
            var except = new HashSet<string>((req.Header("exceptCode") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()));
            ctx.Codes.RemoveAll(except.Contains);

            foreach (Dictionary<string, string> formula in req.Formulas)
            {
                string expr = formula["expr"].Trim();
                ctx.Pending[formula["id"]] = () =>
                {
                    var result = new Dictionary<string, object>();
                    if (expr.StartsWith("ind(", StringComparison.OrdinalIgnoreCase))
                        foreach (string code in ctx.Codes) result[code] = Indicator(code, expr);
                    else
                    {
                        Node node = new Parser(expr).Parse();
                        foreach (string code in ctx.Codes) result[code] = node.Eval(code, ctx);
                    }
                    return result;
                };
            }

            var table = new DataTable("CFun");
            table.Columns.Add("SECUCODE", typeof(string));
            List<string> picks = (req.Header("pickIndicate") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim().TrimStart('$', '#')).ToList();
            foreach (string pick in picks) if (!table.Columns.Contains(pick)) table.Columns.Add(pick, typeof(string));
            foreach (string code in ctx.Codes)
            {
                DataRow row = table.NewRow();
                row[0] = code;
                foreach (string pick in picks)
                {
                    Dictionary<string, object> result;
                    object v;
                    if ((result = ctx.Result(pick)) != null && result.TryGetValue(code, out v) && v != null && !(v is double && double.IsNaN((double)v)))
                        row[pick] = v is double ? ((double)v).ToString("R", DataStore.Inv) : Convert.ToString(v, DataStore.Inv);
                }
                table.Rows.Add(row);
            }
            var set = new DataSet();
            set.Tables.Add(table);
            return set;
        }

        /// <summary>ind('CODE@name1@name2','v1','v2'): the indicator with those parameters.</summary>
        private object Indicator(string code, string expr)
        {
            var args = new List<string>();
            int i = expr.IndexOf('(') + 1;
            while (i < expr.Length)
            {
                int open = expr.IndexOf('\'', i);
                if (open < 0) break;
                int close = expr.IndexOf('\'', open + 1);
                if (close < 0) break;
                args.Add(expr.Substring(open + 1, close - open - 1));
                i = close + 1;
            }
            if (args.Count == 0) return null;
            string[] head = args[0].Split('@');
            IndicatorDef def;
            if (!indicators.Indicators.TryGetValue(head[0], out def)) return null;
            var p = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int k = 1; k < head.Length && k < args.Count; k++) p[head[k]] = args[k];
            return values.Evaluate(code, def, p, null);
        }

        #region expressions
        private abstract class Node
        {
            public abstract object Eval(string code, Context ctx);

            protected static double Num(object v)
            {
                if (v is double) return (double)v;
                double d;
                return v is string && double.TryParse((string)v, NumberStyles.Float, DataStore.Inv, out d) ? d : double.NaN;
            }
        }

        private class Const : Node
        {
            public object Value;
            public override object Eval(string code, Context ctx) { return Value; }
        }

        private class Ref : Node
        {
            public string Id;
            public override object Eval(string code, Context ctx)
            {
                Dictionary<string, object> result;
                object v;
                return (result = ctx.Result(Id)) != null && result.TryGetValue(code, out v) ? v : null;
            }
        }

        private class Binary : Node
        {
            public char Op;
            public Node Left, Right;
            public override object Eval(string code, Context ctx)
            {
                double a = Num(Left.Eval(code, ctx)), b = Num(Right.Eval(code, ctx));
                switch (Op)
                {
                    case '+': return a + b;
                    case '-': return a - b;
                    case '*': return a * b;
                    case '/': return b == 0 ? double.NaN : a / b;
                    case '^': return Math.Pow(a, b);
                    case '>': return a > b ? 1.0 : 0.0;
                    case '<': return a < b ? 1.0 : 0.0;
                    case '&': return a != 0 && b != 0 ? 1.0 : 0.0;
                    case '|': return a != 0 || b != 0 ? 1.0 : 0.0;
                }
                return double.NaN;
            }
        }

        private class Call : Node
        {
            public string Name;
            public List<Node> Args = new List<Node>();
            public override object Eval(string code, Context ctx)
            {
                switch (Name.ToUpperInvariant())
                {
                    case "LOG10": return Math.Log10(Num(Args[0].Eval(code, ctx)));
                    case "LOG": return Math.Log(Num(Args[0].Eval(code, ctx)));
                    case "ABS": return Math.Abs(Num(Args[0].Eval(code, ctx)));
                    case "GROUPBY": return Args[0].Eval(code, ctx);
                    case "SUM":
                    case "RD":
                        var peers = ctx.Codes;
                        if (Args.Count > 1)
                        {
                            string group = Convert.ToString(Args[1].Eval(code, ctx));
                            peers = ctx.Codes.Where(c => Convert.ToString(Args[1].Eval(c, ctx)) == group).ToList();
                        }
                        var xs = peers.Select(c => Num(Args[0].Eval(c, ctx))).Where(x => !double.IsNaN(x)).ToList();
                        if (xs.Count == 0) return double.NaN;
                        return Name.ToUpperInvariant() == "SUM" ? xs.Sum() : xs.Average();
                }
                return double.NaN;
            }
        }

        private class Parser
        {
            private readonly string text;
            private int pos;

            public Parser(string text) { this.text = text; }

            public Node Parse() { return Or(); }

            private void Skip() { while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++; }

            private bool Word(string word)
            {
                Skip();
                if (string.Compare(text, pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0
                    && (pos + word.Length >= text.Length || !char.IsLetterOrDigit(text[pos + word.Length])))
                {
                    pos += word.Length;
                    return true;
                }
                return false;
            }

            private Node Or()
            {
                Node left = And();
                while (Word("or")) left = new Binary { Op = '|', Left = left, Right = And() };
                return left;
            }

            private Node And()
            {
                Node left = Compare();
                while (Word("and")) left = new Binary { Op = '&', Left = left, Right = Compare() };
                return left;
            }

            private Node Compare()
            {
                Node left = Sum();
                Skip();
                if (pos < text.Length && (text[pos] == '>' || text[pos] == '<'))
                {
                    char op = text[pos++];
                    return new Binary { Op = op, Left = left, Right = Sum() };
                }
                return left;
            }

            private Node Sum()
            {
                Node left = Product();
                for (Skip(); pos < text.Length && (text[pos] == '+' || text[pos] == '-'); Skip())
                {
                    char op = text[pos++];
                    left = new Binary { Op = op, Left = left, Right = Product() };
                }
                return left;
            }

            private Node Product()
            {
                Node left = Power();
                for (Skip(); pos < text.Length && (text[pos] == '*' || text[pos] == '/'); Skip())
                {
                    char op = text[pos++];
                    left = new Binary { Op = op, Left = left, Right = Power() };
                }
                return left;
            }

            private Node Power()
            {
                Node left = Unary();
                Skip();
                if (pos < text.Length && text[pos] == '^') { pos++; return new Binary { Op = '^', Left = left, Right = Power() }; }
                return left;
            }

            private Node Unary()
            {
                Skip();
                if (pos < text.Length && text[pos] == '-') { pos++; return new Binary { Op = '-', Left = new Const { Value = 0.0 }, Right = Unary() }; }
                return Atom();
            }

            private Node Atom()
            {
                Skip();
                if (pos >= text.Length) return new Const { Value = double.NaN };
                char c = text[pos];
                if (c == '(')
                {
                    pos++;
                    Node inner = Or();
                    Skip();
                    if (pos < text.Length && text[pos] == ')') pos++;
                    return inner;
                }
                if (c == '[')
                {
                    int end = text.IndexOf(']', pos);
                    if (end < 0) end = text.Length;
                    var node = new Ref { Id = text.Substring(pos + 1, end - pos - 1) };
                    pos = Math.Min(end + 1, text.Length);
                    return node;
                }
                if (char.IsDigit(c) || c == '.')
                {
                    int start = pos;
                    while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.' || text[pos] == 'E' || text[pos] == 'e')) pos++;
                    return new Const { Value = DataStore.Num(text.Substring(start, pos - start)) };
                }
                if (c == '\'' || c == '"')
                {
                    int end = text.IndexOf(c, pos + 1);
                    if (end < 0) end = text.Length;
                    var node = new Const { Value = text.Substring(pos + 1, end - pos - 1) };
                    pos = Math.Min(end + 1, text.Length);
                    return node;
                }
                if (char.IsLetter(c))
                {
                    int start = pos;
                    while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_')) pos++;
                    var call = new Call { Name = text.Substring(start, pos - start) };
                    Skip();
                    if (pos < text.Length && text[pos] == '(')
                    {
                        pos++;
                        Skip();
                        while (pos < text.Length && text[pos] != ')')
                        {
                            call.Args.Add(Or());
                            Skip();
                            if (pos < text.Length && text[pos] == ',') pos++;
                            Skip();
                        }
                        pos++;
                    }
                    return call;
                }
                pos++;
                return new Const { Value = double.NaN };
            }
        }
        #endregion
    }
}
