// Stand-in for Revit's API: what lets transactions roll back. Each open transaction group, transaction and
// sub-transaction keeps a snapshot of the document taken when it started: the element table and the state of
// every element (all its fields; List/Dictionary/HashSet fields are copied, other values are immutable by the rule
// in Element.cs). Rolling back puts that snapshot back; committing drops it (an enclosing scope still has its own).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private readonly List<UndoScope> _scopes = new List<UndoScope>();

        /// <summary>The transaction that is open now, or null.</summary>
        internal Transaction OpenTransaction { get; private set; }

        /// <summary>Failures posted since the open transaction started (handled when it commits).</summary>
        internal List<FailureMessage> PendingFailures { get; } = new List<FailureMessage>();

        internal object InnermostScopeOwner => _scopes.Count == 0 ? null : _scopes[_scopes.Count - 1].Owner;

        internal bool IsScopeOpen(object owner) => _scopes.Any(s => s.Owner == owner);

        /// <summary>Opens an undo scope for a transaction group, transaction or sub-transaction.</summary>
        internal void BeginScope(object owner)
        {
            _scopes.Add(new UndoScope(owner, DocumentSnapshot.Take(this), PendingFailures.Count));
            if (owner is Transaction transaction) OpenTransaction = transaction;
        }

        /// <summary>
        /// Closes the owner's scope; rolling back restores its snapshot. Committing needs the scope to be the innermost;
        /// rolling back first rolls back the scopes still open inside it.
        /// </summary>
        internal void EndScope(object owner, bool rollBack)
        {
            if (!IsScopeOpen(owner)) throw new InvalidOperationException("The transaction is not open.");
            if (InnermostScopeOwner != owner)
            {
                if (!rollBack)
                    throw new InvalidOperationException("A transaction, sub-transaction or group is still open inside this one.");
                while (InnermostScopeOwner != owner) ((ITransactionScope)InnermostScopeOwner).RollBackFromOutside();
            }
            var scope = _scopes[_scopes.Count - 1];
            _scopes.RemoveAt(_scopes.Count - 1);
            if (rollBack)
            {
                scope.Snapshot.Restore(this);
                PendingFailures.RemoveRange(scope.FailureCount, PendingFailures.Count - scope.FailureCount);
            }
            if (owner is Transaction)
            {
                OpenTransaction = null;
                PendingFailures.Clear();
            }
        }

        /// <summary>A transaction group, transaction or sub-transaction, as its document's undo scopes see it.</summary>
        internal interface ITransactionScope
        {
            /// <summary>Rolls back because an enclosing scope rolls back.</summary>
            void RollBackFromOutside();
        }

        private sealed class UndoScope
        {
            public UndoScope(object owner, DocumentSnapshot snapshot, int failureCount)
            {
                Owner = owner;
                Snapshot = snapshot;
                FailureCount = failureCount;
            }

            public object Owner { get; }
            public DocumentSnapshot Snapshot { get; }
            public int FailureCount { get; }
        }

        private sealed class DocumentSnapshot
        {
            private static readonly Dictionary<Type, FieldAccess[]> FieldsByType = new Dictionary<Type, FieldAccess[]>();

            private readonly List<KeyValuePair<long, Element>> _table;
            private readonly List<ElementState> _states;

            private DocumentSnapshot(Document document)
            {
                _table = document._elements.ToList();
                _states = _table.Select(pair => new ElementState(pair.Value)).ToList();
            }

            public static DocumentSnapshot Take(Document document) => new DocumentSnapshot(document);

            public void Restore(Document document)
            {
                var kept = new HashSet<Element>(_table.Select(pair => pair.Value));
                foreach (var element in document._elements.Values)
                {
                    if (!kept.Contains(element)) element.Document = null;
                }
                document._elements.Clear();
                foreach (var pair in _table) document._elements.Add(pair.Key, pair.Value);
                foreach (var state in _states) state.Restore();
                // Ids are not given again (as in Revit): _nextId keeps counting.
            }

            private static FieldAccess[] FieldsOf(Type type)
            {
                lock (FieldsByType)
                {
                    if (!FieldsByType.TryGetValue(type, out var fields))
                    {
                        var list = new List<FieldAccess>();
                        for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                        {
                            list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                .Select(f => new FieldAccess(f)));
                        }
                        fields = list.ToArray();
                        FieldsByType.Add(type, fields);
                    }
                    return fields;
                }
            }

            /// <summary>Reads and writes one field; copies and refills the contents of a List, Dictionary or HashSet field.</summary>
            private sealed class FieldAccess
            {
                private readonly FieldInfo _field;
                private readonly Func<object, object> _get;

                public FieldAccess(FieldInfo field)
                {
                    _field = field;
                    var instance = Expression.Parameter(typeof(object));
                    _get = Expression.Lambda<Func<object, object>>(
                        Expression.Convert(Expression.Field(Expression.Convert(instance, field.DeclaringType), field), typeof(object)),
                        instance).Compile();
                    var type = field.FieldType;
                    if (type.IsGenericType)
                    {
                        var definition = type.GetGenericTypeDefinition();
                        if (definition == typeof(List<>) || definition == typeof(HashSet<>))
                            SetCopier(nameof(Collections.CopyItems), nameof(Collections.RefillItems), type.GetGenericArguments());
                        else if (definition == typeof(Dictionary<,>))
                            SetCopier(nameof(Collections.CopyPairs), nameof(Collections.RefillPairs), type.GetGenericArguments());
                    }
                }

                public Func<object, object> CopyContents { get; private set; }
                public Action<object, object> RefillContents { get; private set; }

                public object Get(object element) => _get(element);

                public void Set(object element, object value) => _field.SetValue(element, value);

                private void SetCopier(string copy, string refill, Type[] arguments)
                {
                    var copyMethod = typeof(Collections).GetMethod(copy).MakeGenericMethod(arguments);
                    var refillMethod = typeof(Collections).GetMethod(refill).MakeGenericMethod(arguments);
                    CopyContents = (Func<object, object>)Delegate.CreateDelegate(typeof(Func<object, object>), copyMethod);
                    RefillContents = (Action<object, object>)Delegate.CreateDelegate(typeof(Action<object, object>), refillMethod);
                }
            }

            private static class Collections
            {
                public static object CopyItems<T>(object collection) => ((ICollection<T>)collection).ToArray();

                public static void RefillItems<T>(object collection, object contents)
                {
                    var target = (ICollection<T>)collection;
                    target.Clear();
                    foreach (var item in (T[])contents) target.Add(item);
                }

                public static object CopyPairs<TKey, TValue>(object dictionary) => ((IDictionary<TKey, TValue>)dictionary).ToArray();

                public static void RefillPairs<TKey, TValue>(object dictionary, object contents)
                {
                    var target = (IDictionary<TKey, TValue>)dictionary;
                    target.Clear();
                    foreach (var pair in (KeyValuePair<TKey, TValue>[])contents) target.Add(pair.Key, pair.Value);
                }
            }

            /// <summary>The state of one element: each field's value, and a copy of the contents of each collection field.</summary>
            private sealed class ElementState
            {
                private readonly Element _element;
                private readonly FieldAccess[] _fields;
                private readonly object[] _values;
                private readonly object[] _contents;

                public ElementState(Element element)
                {
                    _element = element;
                    _fields = FieldsOf(element.GetType());
                    _values = new object[_fields.Length];
                    _contents = new object[_fields.Length];
                    for (var i = 0; i < _fields.Length; i++)
                    {
                        var value = _fields[i].Get(element);
                        _values[i] = value;
                        if (value != null && _fields[i].CopyContents != null) _contents[i] = _fields[i].CopyContents(value);
                    }
                }

                public void Restore()
                {
                    for (var i = 0; i < _fields.Length; i++)
                    {
                        var value = _values[i];
                        if (_contents[i] != null) _fields[i].RefillContents(value, _contents[i]);
                        if (!ReferenceEquals(_fields[i].Get(_element), value)) _fields[i].Set(_element, value);
                    }
                }
            }
        }
    }
}
