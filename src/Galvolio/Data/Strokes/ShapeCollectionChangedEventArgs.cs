/*
 * Declares the handler delegate and argument type for shape collection changes. The arguments
 * carry read-only collections of added and removed shapes and an internal index.
 */
using System;
using System.Collections.Generic;

namespace Galvolio.Data.Strokes
{
    public delegate void ShapeCollectionChangedEventHandler(object sender,ShapeCollectionChangedEventArgs e);
    public class ShapeCollectionChangedEventArgs
    {
        #region Members
        private readonly int m_index;
        private ShapeCollection m_added;
        private ShapeCollection m_removed;
        #endregion

        #region Ctor

        public ShapeCollectionChangedEventArgs(IEnumerable<BaseShape> added, IEnumerable<BaseShape> removed)
        {
            // -1 marks the public constructor's case, where no position is given.
            m_index = -1;
            // At least one side must be non-null. Empty sequences are accepted.
            if (added == null && removed == null)
            {
                throw new ArgumentException("Added or Removed elements must be passed has arguments");
            }
            m_added = added == null ? null : new ShapeCollection.ReadOnlyShapeCollection(added);
            m_removed = removed == null ? null : new ShapeCollection.ReadOnlyShapeCollection(removed);
        }

        internal ShapeCollectionChangedEventArgs(IEnumerable<BaseShape> added, IEnumerable<BaseShape> removed, int index)
            : this(added, removed)
        {
            // The delegated constructor runs first and sets -1, which is then overwritten with the
            // given index.
            this.m_index = index;
        }
        #endregion
        #region Properties

        public ShapeCollection Added
        {
            get
            {
                // A missing side becomes an empty read-only collection, created once and cached,
                // so handlers can iterate without null checks. Removed below works the same way.
                if (m_added == null)
                {
                    m_added = new ShapeCollection.ReadOnlyShapeCollection(new ShapeCollection());
                }
                return m_added;
            }
        }

        public ShapeCollection Removed
        {
            get
            {
                if (m_removed == null)
                {
                    m_removed = new ShapeCollection.ReadOnlyShapeCollection(new ShapeCollection());
                }
                return m_removed;
            }
        }

        internal int Index
        {
            get
            {
                return m_index;
            }
        }

        #endregion
    }
}
