using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Forms.Helpers
{
    public static class BreadcrumbExpressionExtractor
    {
        public enum BreadcrumbExpressionType
        {
            NotSet = 0,
            Exact = 1,
            Expression = 2
        }

        private class HitDescription
        {
            public int Count { get; set; }
            public List<string> Hits { get; set; }
            public override string ToString()
            {
                return "Count " + Count + "\nHits\n" + Hits.ToStringJoin();
            }
        }

        public class BreadcrumbExpression
        {
            /// <summary>
            /// Slashes become " &gt; " and an Expression gets a trailing "*". For example, "A/B" as
            /// an Expression shows "A &gt; B*".
            /// </summary>
            public string DisplayText
            {
                get
                {
                    string text = BreadcrumbPart.Replace("/", " > ");
                    switch (Type)
                    {
                        case BreadcrumbExpressionType.NotSet:
                            return "";
                        case BreadcrumbExpressionType.Exact:
                            return text;
                        case BreadcrumbExpressionType.Expression:
                            return text + "*";
                        default:
                            return null;
                    }
                }
            }

            public string BreadcrumbPart { get; set; }
            public BreadcrumbExpressionType Type { get; set; }
        }

        /// <summary>
        /// Returns every distinct path as Exact, followed by Expression entries for prefixes shared
        /// by two or more paths. For example, "A/B/C", "A/B/D" and "A/X" give Exact A/B/C, A/B/D
        /// and A/X, then Expression A/B and A.
        /// </summary>
        public static List<BreadcrumbExpression> Extract(IEnumerable<string> toExtractFrom)
        {
            var result = new List<BreadcrumbExpression>();
            var expressions = new Dictionary<string, HitDescription>();
            // Distinct keeps a path passed twice from counting as two hits for its own prefixes.
            var expressionlist = toExtractFrom.Distinct().ToList();
            foreach (var path in expressionlist)
            {
                bool needMoreChecking = true;
                // Each path is shortened one segment at a time from the end. Every step rescans
                // all paths, so the work grows with path count squared times depth.
                var worker = path;
                while (needMoreChecking)
                {
                    // If it testes positive we have looked at that path before, otherwise we need to figure out how to
                    // represent it. This method returns two types, either the exact bc path or the path followed by * for every path that can be
                    // represented with a beginning of the string.
                    if (!expressions.ContainsKey(worker))
                    {
                        // find all occurrences where this (bc) string matches the beginning of a listed bc path.
                        var otherPaths = expressionlist.Where(x => x.StartsWith(worker)).ToList();
                        // Of  if we found more then one match this bc-part is a part of more then one path, which we already have or is in our way to find.
                        // We only care about those that are used more then once for creating the result, the others we can list by them self.
                        if (otherPaths.Count - 1 > 0)
                        {
                            // A prefix whose hit set equals one already stored is dropped. With
                            // only A/B/C and A/B/D, A is dropped because A/B already covers both.
                            // Matching is a plain string prefix, so "A/B" also matches "A/BC".
                            bool addThis = true;
                            foreach (var ex in expressions.Keys)
                            {
                                if (expressions[ex].Hits.ListEquals(otherPaths))
                                {
                                    addThis = false;
                                    break;
                                }
                            }

                            if (addThis)
                            {
                                expressions[worker] = new HitDescription
                                {
                                    Count = otherPaths.Count,
                                    Hits = otherPaths,
                                };
                            }
                        }

                        // We have found that this bc part isn't used further up and we need to step down and see what we can find.
                        // If there are no more steps to take we exit the loop, otherwise we repeat for with a path shortend by one
                        if (worker.Count(x => x == '/') == 0)
                        {
                            // No slash left means the first segment has been checked.
                            needMoreChecking = false;
                        }
                        else
                        {
                            worker = worker.Substring(0, worker.LastIndexOf('/'));
                        }
                    }
                    else
                    {
                        // If the bc has already been evaluated we exit. This is rare, but can happen.
                        needMoreChecking = false;
                    }
                }
            }

            // Exact entries come first in the result, in first-seen input order.
            foreach (var path in expressionlist)
            {
                result.Add(new BreadcrumbExpression { BreadcrumbPart = path, Type = BreadcrumbExpressionType.Exact });
            }

            foreach (var expression in expressions.Keys)
            {
                result.Add(new BreadcrumbExpression { BreadcrumbPart = expression, Type = BreadcrumbExpressionType.Expression });
            }

            return result;
        }
    }
}
