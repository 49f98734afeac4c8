/*
 * Lazily walks a tree or forest depth-first, in pre-order, using an explicit stack instead of
 * recursion. Each node is yielded before getChildren is called on it, so children are only fetched
 * when the caller asks for more items.
 */
using System;
using System.Collections.Generic;

namespace AlroDor.Extensions
{
    public static class IEnumerableExtensions
    {
        public static IEnumerable<T> Flatten<T>(
            this IEnumerable<T> items,
            Func<T, IEnumerable<T>> getChildren)
        {
            var stack = new Stack<T>();
            // Roots and children are pushed in order, so they come out last-first. For roots A and
            // B, the walk yields B and B's whole subtree before A.
            foreach (var item in items)
            {
                stack.Push(item);
            }

            while (stack.Count > 0)
            {
                var current = stack.Pop();
                yield return current;
                var children = getChildren(current);

                // A null from getChildren counts as a leaf.
                if (children != null)
                {
                    foreach (var child in children)
                    {
                        stack.Push(child);
                    }
                }
            }
        }
    }
}
