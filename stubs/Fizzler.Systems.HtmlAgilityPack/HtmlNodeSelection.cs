// Stand-in for Fizzler.Systems.HtmlAgilityPack (not served): QuerySelector, QuerySelectorAll and NodesAfterSelf
// over the served HtmlAgilityPack. Selects for the CSS selectors the program passes: type (or *), #id and
// .class compounds, joined by descendant (space) and child (>) combinators, in groups separated by commas.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace Fizzler.Systems.HtmlAgilityPack
{
    public static class HtmlNodeSelection
    {
        /// <summary>The first element under <paramref name="node"/> that the selector matches, or null.</summary>
        public static HtmlNode QuerySelector(this HtmlNode node, string selector) => node.QuerySelectorAll(selector).FirstOrDefault();

        /// <summary>The elements under <paramref name="node"/> that the selector matches, in document order.</summary>
        public static IEnumerable<HtmlNode> QuerySelectorAll(this HtmlNode node, string selector)
        {
            if (node == null) throw new ArgumentNullException(nameof(node));
            var groups = selector.Split(',').Select(Parse).ToList();
            return node.Descendants().Where(e => e.NodeType == HtmlNodeType.Element && groups.Any(g => Matches(e, g, g.Count - 1))).ToList();
        }

        /// <summary>The nodes that follow <paramref name="node"/> under its parent, text nodes included.</summary>
        public static IEnumerable<HtmlNode> NodesAfterSelf(this HtmlNode node)
        {
            for (var n = node.NextSibling; n != null; n = n.NextSibling) yield return n;
        }

        private sealed class Step
        {
            public bool Child; // joined to the step before it by '>' (else by a space)
            public string Tag;
            public string Id;
            public List<string> Classes = new List<string>();
        }

        private static List<Step> Parse(string selector)
        {
            var steps = new List<Step>();
            bool child = false;
            foreach (Match m in Regex.Matches(selector.Trim(), @">|[^\s>]+"))
            {
                if (m.Value == ">") { child = true; continue; }
                if (!Regex.IsMatch(m.Value, @"^(\*|[\w-]+)?([#.][\w-]+)*$")) throw new NotSupportedException("Selector not supported: " + selector);
                var step = new Step { Child = child };
                foreach (Match p in Regex.Matches(m.Value, @"([#.]?)([\w-]+|\*)"))
                {
                    if (p.Groups[1].Value == "#") step.Id = p.Groups[2].Value;
                    else if (p.Groups[1].Value == ".") step.Classes.Add(p.Groups[2].Value);
                    else step.Tag = p.Groups[2].Value;
                }
                steps.Add(step);
                child = false;
            }
            if (steps.Count == 0) throw new FormatException("Empty selector: " + selector);
            return steps;
        }

        private static bool MatchesStep(HtmlNode e, Step s) =>
            (s.Tag == null || s.Tag == "*" || string.Equals(e.Name, s.Tag, StringComparison.OrdinalIgnoreCase))
            && (s.Id == null || e.GetAttributeValue("id", null) == s.Id)
            && s.Classes.All(c => e.GetAttributeValue("class", "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Contains(c));

        /// <summary>Whether <paramref name="e"/> matches step i, and its ancestors the steps before it.</summary>
        private static bool Matches(HtmlNode e, List<Step> steps, int i)
        {
            if (!MatchesStep(e, steps[i])) return false;
            if (i == 0) return true;
            for (var a = e.ParentNode; a != null && a.NodeType == HtmlNodeType.Element; a = a.ParentNode)
            {
                if (Matches(a, steps, i - 1)) return true;
                if (steps[i].Child) return false;
            }
            return false;
        }
    }
}
