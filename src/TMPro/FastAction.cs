/*
 * Ordered callback lists taking zero to three arguments. Each type pairs a linked list that keeps
 * the call order with a dictionary from delegate to list node, so Add and Remove find entries
 * without scanning. Add ignores a delegate equal to one already present, so the list holds each
 * delegate at most once, and Remove of an absent delegate does nothing. Call runs the entries in
 * the order they were added.
 */
using System;
using System.Collections.Generic;

namespace TMPro
{
    public class FastAction
    {
        /// <summary>
        /// Delegates in the order they were added; Call walks this list.
        /// </summary>
        LinkedList<Action> delegates = new LinkedList<Action>();
        /// <summary>
        /// Maps each delegate to its node so Remove can unlink it directly. Add and Remove always
        /// update this map together with delegates.
        /// </summary>
        Dictionary<Action, LinkedListNode<Action>> lookup = new Dictionary<Action, LinkedListNode<Action>>();

        public FastAction() { }

        /// <summary>
        /// Delegates compare by target and method, so adding the same handler twice leaves one
        /// entry. A null rhs throws from the dictionary lookup.
        /// </summary>
        public void Add(Action rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;
            lookup[rhs] = delegates.AddLast(rhs);
        }

        /// <summary>
        /// Removing a delegate that was never added, or was already removed, does nothing.
        /// </summary>
        public void Remove(Action rhs)
        {
            LinkedListNode<Action> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        /// <summary>
        /// Example: with A, B and C added, if B removes itself, its node loses its list and the C
        /// saved before B ran is used next. If B instead adds D, D lands after C and runs in the
        /// same pass.
        /// </summary>
        public void Call()
        {
            LinkedListNode<Action> curr = delegates.First;
            while (curr != null)
            {
                LinkedListNode<Action> next = curr.Next;
                curr.Value();
                // Next is read after the call, so callbacks added during the pass still run in
                // it; a callback that removed itself has no Next, so the one read before goes on.
                curr = curr.List != null ? curr.Next : next;
            }
        }
    }
    /// <summary>
    /// Same structure as the parameterless class, with Call passing its one argument to every
    /// delegate.
    /// </summary>
    public class FastAction<A>
    {
        LinkedList<Action<A>> delegates = new LinkedList<Action<A>>();
        Dictionary<Action<A>, LinkedListNode<Action<A>>> lookup = new Dictionary<Action<A>, LinkedListNode<Action<A>>>();

        public FastAction() { }

        public void Add(Action<A> rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;
            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(Action<A> rhs)
        {
            LinkedListNode<Action<A>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a)
        {
            LinkedListNode<Action<A>> curr = delegates.First;
            while (curr != null)
            {
                LinkedListNode<Action<A>> next = curr.Next;
                curr.Value(a);
                curr = curr.List != null ? curr.Next : next;
            }
        }
    }
    /// <summary>
    /// Same structure again, with Call passing two arguments.
    /// </summary>
    public class FastAction<A, B>
    {
        LinkedList<Action<A, B>> delegates = new LinkedList<Action<A, B>>();
        Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>> lookup = new Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>>();

        public FastAction() { }

        public void Add(Action<A, B> rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;
            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(Action<A, B> rhs)
        {
            LinkedListNode<Action<A, B>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a, B b)
        {
            LinkedListNode<Action<A, B>> curr = delegates.First;
            while (curr != null)
            {
                LinkedListNode<Action<A, B>> next = curr.Next;
                curr.Value(a, b);
                curr = curr.List != null ? curr.Next : next;
            }
        }
    }
    /// <summary>
    /// Same structure again, with Call passing three arguments.
    /// </summary>
    public class FastAction<A, B, C>
    {
        LinkedList<Action<A, B, C>> delegates = new LinkedList<Action<A, B, C>>();
        Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>> lookup = new Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>>();

        public FastAction() { }

        public void Add(Action<A, B, C> rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;
            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(Action<A, B, C> rhs)
        {
            LinkedListNode<Action<A, B, C>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a, B b, C c)
        {
            LinkedListNode<Action<A, B, C>> curr = delegates.First;
            while (curr != null)
            {
                LinkedListNode<Action<A, B, C>> next = curr.Next;
                curr.Value(a, b, c);
                curr = curr.List != null ? curr.Next : next;
            }
        }
    }
}
