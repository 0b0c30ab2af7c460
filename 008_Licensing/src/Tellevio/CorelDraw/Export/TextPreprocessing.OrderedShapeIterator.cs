/*
 * Yields the owner's exported shapes one group at a time: groups are ordered by ShapeMapping's
 * GetKey, and shapes within a group follow the index order that FrameSorter.Order returns for the
 * configured sort mode. MoveNext is a resumable state machine. On its first call it reads the sort
 * mode and builds the group enumerator. For each group it copies the shapes to a list, maps them
 * to frame positions, then walks the returned indices. Dispose releases whichever inner
 * enumerators the current state still holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Tellevio.CorelDraw.Models;
using Tellevio.CorelDraw.Settings;

namespace Tellevio.CorelDraw.Export;

public partial class TextPreprocessing
{
	private sealed class OrderedShapeIterator : IEnumerable<ExportedShape>, IEnumerable, IEnumerator<ExportedShape>, IEnumerator, IDisposable
	{
		/// <summary>
		/// Values: -2 means not yet handed out, 0 ready to start, 1 just yielded a shape, -3
		/// between groups, -4 walking a group's positions, and -1 running or finished.
		/// </summary>
		private int state;

		private ExportedShape current;

		private int initialThreadId;

		public TextPreprocessing Owner;

		private FrameSortMode sortMode;

		private IEnumerator<IGrouping<int, ExportedShape>> groupEnumerator;

		private List<ExportedShape> groupShapes;

		private List<int>.Enumerator positionEnumerator;

		[DebuggerHidden]
		public OrderedShapeIterator(int initialState)
		{
			state = initialState;
			initialThreadId = Environment.CurrentManagedThreadId;
		}

		private void DisposeGroupEnumerator()
		{
			state = -1;
			if (groupEnumerator != null)
			{
				groupEnumerator.Dispose();
			}
		}

		private void DisposeOrderEnumerator()
		{
			state = -3;
			positionEnumerator.Dispose();
		}

		[DebuggerHidden]
		void IDisposable.Dispose()
		{
			int num = state;
			// Only states -4 and 1 hold a live position enumerator, and -3, -4 and 1 all hold the
			// group enumerator; finally ensures the group enumerator is released even if disposing
			// the positions throws.
			if (num == -4 || num == -3 || num == 1)
			{
				try
				{
					if (num == -4 || num == 1)
					{
						DisposeOrderEnumerator();
					}
				}
				finally
				{
					DisposeGroupEnumerator();
				}
			}
			groupEnumerator = null;
			groupShapes = null;
			positionEnumerator = default(List<int>.Enumerator);
			state = -2;
		}

		bool IEnumerator.MoveNext()
		{
			try
			{
				switch (state)
				{
				case 0:
					state = -1;
					// The sort mode is read once, so a settings change during enumeration does not
					// reorder later groups.
					sortMode = (FrameSortMode)SettingsContainer.Instance.SortFramesMode;
					groupEnumerator = Owner.exportedShapes.GroupBy(ShapeMapping.Instance.GetGroupIndex).OrderBy(ShapeMapping.Instance.GetKey)
						.GetEnumerator();
					state = -3;
					break;
				case 1:
					state = -4;
					break;
				default:
					return false;
				}
				while (true)
				{
					if (state == -4)
					{
						if (positionEnumerator.MoveNext())
						{
							int index = positionEnumerator.Current;
							// Indices refer to groupShapes, because framePositions was built from
							// that same list in the same order; if Order returns 2, 0, 1, the
							// third, first, then second shape are yielded.
							current = groupShapes[index];
							state = 1;
							return true;
						}
						DisposeOrderEnumerator();
						positionEnumerator = default(List<int>.Enumerator);
						groupShapes = null;
					}
					if (!groupEnumerator.MoveNext())
					{
						break;
					}
					IGrouping<int, ExportedShape> item = groupEnumerator.Current;
					groupShapes = item.ToList();
					List<FramePosition> framePositions = groupShapes.Select(ShapeMapping.Instance.CreateFramePosition).ToList();
					positionEnumerator = FrameSorter.Order(framePositions, sortMode).GetEnumerator();
					state = -4;
				}
				DisposeGroupEnumerator();
				groupEnumerator = null;
				return false;
			}
			catch
			{
				((IDisposable)this).Dispose();
				throw;
			}
		}

		ExportedShape IEnumerator<ExportedShape>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[DebuggerHidden]
		void IEnumerator.Reset()
		{
			// Enumerating again needs a new GetEnumerator call.
			throw new NotSupportedException();
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[DebuggerHidden]
		IEnumerator<ExportedShape> IEnumerable<ExportedShape>.GetEnumerator()
		{
			OrderedShapeIterator iterator;
			// The instance is reused only on its creating thread and before any enumeration;
			// otherwise a fresh iterator sharing Owner keeps separate enumerations from sharing
			// state.
			if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
			{
				state = 0;
				iterator = this;
			}
			else
			{
				iterator = new OrderedShapeIterator(0);
				iterator.Owner = Owner;
			}
			return iterator;
		}

		[DebuggerHidden]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<ExportedShape>)this).GetEnumerator();
		}
	}
}
