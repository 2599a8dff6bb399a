using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace FenriZa.Helpers
{
	/// <summary>
	/// Adds bulk operations that raise one change notification per call instead of one per item.
	/// </summary>
	public class ObservableRangeCollection<T> : ObservableCollection<T>
	{
		/// <summary>
		/// Initializes a new instance of the System.Collections.ObjectModel.ObservableCollection(Of T) class
		/// </summary>
		public ObservableRangeCollection() : base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the System.Collections.ObjectModel.ObservableCollection(Of T) class that contains
		/// elements copied from the specified collection
		/// </summary>
		/// <param name="collection">collection: The collection from which the elements are copied.</param>
		/// <exception cref="System.ArgumentNullException">The collection parameter cannot be null.</exception>
		public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
		{
		}

		/// <summary>
		/// Adds the elements of the specified collection to the end of the ObservableCollection(Of T).
		/// </summary>
		public void AddRange(IEnumerable<T> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
		{
			if (collection == null) {
				throw new ArgumentNullException("collection");
			}

			// Throws if a CollectionChanged handler is modifying the collection during its own
			// notification.
			CheckReentrancy();

			// Reset mode enumerates the input only once and sends no item list, so listeners must
			// reread the whole collection.
			if (notificationMode == NotifyCollectionChangedAction.Reset)
			{
				foreach (var i in collection)
				{
					Items.Add(i);
				}

				OnPropertyChanged(new PropertyChangedEventArgs("Count"));
				OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

				return;
			}

			var startIndex = Count;
			// The input is copied to a list unless it already is one, so it is enumerated only
			// once and the same items are both added and reported. An empty input still raises the
			// events, with an empty item list at index Count.
			var itemsAdded = collection is List<T> ? (List<T>)collection : new List<T>(collection);

			foreach (var i in itemsAdded)
			{
				Items.Add(i);
			}

			OnPropertyChanged(new PropertyChangedEventArgs("Count"));
			OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, itemsAdded, startIndex));
		}

		/// <summary>
		/// Removes the first occurence of each item in the specified collection from ObservableCollection(Of T).
		/// </summary>
		/// <param name="collection"></param>
		public void RemoveRange(IEnumerable<T> collection)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");

			// Removes only the first match of each item; items that are not present are skipped
			// without error. A Reset is raised even when nothing was removed, and no Count or
			// indexer change is signalled.
			foreach (var i in collection)
				Items.Remove(i);

			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		/// <summary>
		/// Clears the current collection and replaces it with the specified item.
		/// </summary>
		public void Replace(T item)
		{
			ReplaceRange(new T[] {
                item
            });
		}

		/// <summary>
		/// Clears the current collection and replaces it with the specified collection.
		/// </summary>
		public void ReplaceRange(IEnumerable<T> collection)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");

			// Items is cleared directly, so no separate clear event fires; the single Reset from
			// AddRange covers both the clear and the add.
			Items.Clear();
			AddRange(collection, NotifyCollectionChangedAction.Reset);
		}
	}
}
