using Lantedor.Workspace.Commands.InputManagers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Input;

namespace Lantedor.QualaZo.Patroller.Common
{
    public sealed class KeyInputGestureCollection : Collections.NotificationCollection, IKeyInputGestureCollection
    {
        /// <summary>
        /// Number of InputGestures in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return m_inputGestures.Count;
            }
        }

        /// <summary>
        /// Indexer for accessing an InputGesture at the specified index.
        /// </summary>
        /// <param name="index">The index of the InputGesture to return.</param>
        public InputGesture this[int index]
        {
            get
            {
                return m_inputGestures[index];
            }
        }

        /// <summary>
        /// Constructs an instance with an empty inputGestures collection.
        /// </summary>
        public KeyInputGestureCollection()
        {
        }

        /// <summary>
        /// Constructs an instance with inputGestures specified through the
        /// <paramref name="inputGestures"/> parameter.
        /// </summary>
        /// <param name="inputGestures">The input gestures to add into this collection.</param>
        /// <exception cref="T:System.ArgumentNullException">inputGestures is null.</exception>
        public KeyInputGestureCollection(IEnumerable<InputGesture> inputGestures)
        {
            if (inputGestures == null)
            {
                throw new ArgumentNullException();
            }

            foreach (InputGesture inputGesture in inputGestures)
            {
                Add(inputGesture);
            }
        }

        /// <summary>
        /// Adds an InputGesture at the end of collection.
        /// </summary>
        /// <param name="inputGesture">The input gesture to add to the collecction.</param>
        public void Add(InputGesture inputGesture)
        {
            CheckReentrancy();
            m_inputGestures.Add(inputGesture);

            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            OnCollectionChanged(NotifyCollectionChangedAction.Add, inputGesture, m_inputGestures.Count - 1);
        }

        /// <summary>
        /// Adds a collection of InputGesture instances at the end
        /// of the current collection.
        /// </summary>
        /// <param name="inputGestures">InputGestures to add to this collection.</param>
        /// <exception cref="T:System.ArgumentNullException">inputGestures is null.</exception>
        public void AddRange(IEnumerable<InputGesture> inputGestures)
        {
            if (inputGestures == null)
            {
                throw new ArgumentNullException();
            }

            CheckReentrancy();
            int startingIndex = m_inputGestures.Count;
            var addedGestures = new List<InputGesture>(inputGestures);
            foreach (InputGesture inputGesture in addedGestures)
            {
                m_inputGestures.Add(inputGesture);
            }

            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            var arg = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                                                            addedGestures,
                                                            startingIndex);
            OnCollectionChanged(arg);
        }

        /// <summary>
        /// Empties the collection.
        /// </summary>
        public void Clear()
        {
            CheckReentrancy();
            m_inputGestures.Clear();

            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Checks if the collection contains an InputGesture.
        /// </summary>
        /// <param name="inputGesture">The input gesture to look for in the collection.</param>
        /// <returns>True if the inputGesture is found, false otherwise.</returns>
        public bool Contains(InputGesture inputGesture)
        {
            return m_inputGestures.Contains(inputGesture);
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection
        /// </summary>
        public IEnumerator<InputGesture> GetEnumerator()
        {
            return m_inputGestures.GetEnumerator();
        }

        /// <summary>
        /// Removes an InputGesture from the collection.
        /// </summary>
        /// <param name="inputGesture">The input gesture to remove from the collection.</param>
        public void Remove(InputGesture inputGesture)
        {
            CheckReentrancy();
            int index = m_inputGestures.IndexOf(inputGesture);
            if (index < 0)
            {
                return;
            }

            m_inputGestures.Remove(inputGesture);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, inputGesture, index);

            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private readonly List<InputGesture> m_inputGestures = new List<InputGesture>();
    }
}
