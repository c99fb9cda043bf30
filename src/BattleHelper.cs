/*
 * Static battle helpers: lazily cached highest level ids read from the level config, placement of
 * a falling piece's cell children with a matching PolygonCollider2D outline, and three preset
 * BattleSettings. Each FormatTetris_* call first moves the piece's child cells to offsets built
 * from the step s = width + space around the parent, then SetPoligonPoints reads those child
 * positions back, expands each into four square corners, walks the outer edge with GetPoints and
 * writes the resulting vertices into the collider. The outline code depends on the children
 * already being placed, so positions must be set before the collider is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public static class BattleHelper
{
		/// <summary>
		/// -1 marks "not yet computed"; once set, the value is never recomputed, so later changes
		/// to the config are not seen.
		/// </summary>
		private static int _maxLevelId = -1;

		public static int MaxLevelId
		{
				get
                {
                    if (_maxLevelId == -1)
                    {
                        // Keys are strings, so they are parsed before sorting; sorted as text, "9"
                        // would come after "10". An empty config makes the index below -1 and
                        // throws ArgumentOutOfRangeException, and a non-numeric key throws
                        // FormatException.
                        var list = ConfigUtil.ConfigLevelData.Keys
                            .OrderBy(item => int.Parse(item)).ToList();
                        _maxLevelId = int.Parse(list[list.Count-1]);
                    }

                    return _maxLevelId;
                }
        }

		private static int _maxPassedLevelId = -1;

		public static int MaxPassedLevelId
		{
				get
				{
					if (_maxPassedLevelId == -1)
					{
						// Same result as MaxLevelId, the highest numeric level key, cached
						// separately; Last() throws InvalidOperationException on an empty key set.
						_maxPassedLevelId = int.Parse(ConfigUtil.ConfigLevelData.Keys
								.OrderBy(item => int.Parse(item))
								.Last());
					}

					return _maxPassedLevelId;
				}
		}

		#region 俄罗斯方块形状、边框设置
		public static void FormatTetris_I(GameObject obj, float width, float space)
		{
			SetPosTetris_I(obj, width, space);
			SetPoligonPoints(obj, width, space);
		}

		/// <summary>
		/// One horizontal row with x offsets -1.5s, -0.5s, 0.5s and 1.5s, centred on the parent;
		/// for width 1 and space 0.1, s is 1.1 and the offsets are -1.65, -0.55, 0.55 and 1.65.
		/// </summary>
		public static void SetPosTetris_I(GameObject obj, float width, float space)
		{
			obj.transform.GetChild(0).localPosition = new Vector2(-(width + space) * 1.5f, 0);
			obj.transform.GetChild(1).localPosition = new Vector2(-(width + space) * 0.5f, 0);
			obj.transform.GetChild(2).localPosition = new Vector2((width + space) * 0.5f, 0);
			obj.transform.GetChild(3).localPosition = new Vector2((width + space) * 1.5f, 0);
		}

		public static void FormatTetris_O(GameObject obj, float width, float space)
		{
			SetPosTetris_O(obj, width, space);
			SetPoligonPoints(obj, width, space);
		}

		/// <summary>
		/// A 2x2 square at (±0.5s, ±0.5s); child 2 is bottom-left and child 3 bottom-right, so the
		/// children run around the square rather than row by row.
		/// </summary>
		public static void SetPosTetris_O(GameObject obj, float width, float space)
		{
			obj.transform.GetChild(0).localPosition = new Vector2(-(width + space) * 0.5f, (width + space) * 0.5f);
			obj.transform.GetChild(1).localPosition = new Vector2((width + space) * 0.5f, (width + space) * 0.5f);
			obj.transform.GetChild(3).localPosition = new Vector2((width + space) * 0.5f, -(width + space) * 0.5f);
			obj.transform.GetChild(2).localPosition = new Vector2(-(width + space) * 0.5f, -(width + space) * 0.5f);
		}

		public static void FormatTetris_S(GameObject obj, float width, float space)
		{
			SetPosTetris_S(obj, width, space);
			SetPoligonPoints(obj, width, space);
		}

		/// <summary>
		/// Two rows half a step above and below centre: the top row holds children 2 and 3 at x 0
		/// and s, the bottom row children 0 and 1 at -s and 0.
		/// </summary>
		public static void SetPosTetris_S(GameObject obj, float width, float space)
		{
			obj.transform.GetChild(3).localPosition = new Vector2(width + space, (width + space) * 0.5f);
			obj.transform.GetChild(2).localPosition = new Vector2(0, (width + space) * 0.5f);
			obj.transform.GetChild(1).localPosition = new Vector2(0, -(width + space) * 0.5f);
			obj.transform.GetChild(0).localPosition = new Vector2(-(width + space), -(width + space) * 0.5f);
		}

		public static void FormatTetris_Z(GameObject obj, float width, float space)
		{
			SetPosTetris_Z(obj, width, space);
			SetPoligonPoints(obj, width, space);
		}

		/// <summary>
		/// Mirror of the S layout: top row at x -s and 0, bottom row at 0 and s.
		/// </summary>
		public static void SetPosTetris_Z(GameObject obj, float width, float space)
		{
			obj.transform.GetChild(0).localPosition = new Vector2(-(width + space), (width + space) * 0.5f);
			obj.transform.GetChild(1).localPosition = new Vector2(0, (width + space) * 0.5f);
			obj.transform.GetChild(2).localPosition = new Vector2(0, -(width + space) * 0.5f);
			obj.transform.GetChild(3).localPosition = new Vector2(width + space, -(width + space) * 0.5f);
		}

		public static void FormatTetris_L(GameObject obj, float width, float space)
		{
			SetPosTetris_L(obj, width, space);
			SetPoligonPoints(obj, width, space);
		}
		
		/// <summary>
		/// A column of three at x = -s/2 and y = s, 0, -s, with child 3 beside the bottom cell at x
		/// = +s/2, so the block is centred horizontally.
		/// </summary>
		public static void SetPosTetris_L(GameObject obj, float width, float space)
		{
			obj.transform.GetChild(0).localPosition = new Vector2(-(width * 0.5f + space * 0.5f), width + space);
			obj.transform.GetChild(1).localPosition = new Vector2(-(width * 0.5f + space * 0.5f), 0);
			obj.transform.GetChild(2).localPosition = new Vector2(-(width * 0.5f + space * 0.5f), -(width + space));
			obj.transform.GetChild(3).localPosition = new Vector2(width * 0.5f + space * 0.5f, -(width + space));
		}

		public static void FormatTetris_J(GameObject obj, float width, float space)
		{
			SetPosTetris_J(obj, width, space);
			SetPoligonPoints(obj, width, space);
		}

		/// <summary>
		/// The L layout mirrored in x: the column sits at +s/2 and the foot at -s/2.
		/// </summary>
		public static void SetPosTetris_J(GameObject obj, float width, float space)
		{
			obj.transform.GetChild(0).localPosition = new Vector2(width * 0.5f + space * 0.5f, width + space);
			obj.transform.GetChild(1).localPosition = new Vector2(width * 0.5f + space * 0.5f, 0);
			obj.transform.GetChild(2).localPosition = new Vector2(width * 0.5f + space * 0.5f, -(width + space));
			obj.transform.GetChild(3).localPosition = new Vector2(-(width * 0.5f + space * 0.5f), -(width + space));
		}

		public static void FormatTetris_T(GameObject obj, float width, float space)
		{
			SetPosTetris_T(obj, width, space);
			SetPoligonPoints(obj, width, space);
		}

		/// <summary>
		/// Three cells across the top at y = s/2 and child 3 under the middle one at y = -s/2.
		/// </summary>
		public static void SetPosTetris_T(GameObject obj, float width, float space)
		{
			obj.transform.GetChild(0).localPosition = new Vector2(-(width + space), (width + space) * 0.5f);
			obj.transform.GetChild(1).localPosition = new Vector2(0, (width + space) * 0.5f);
			obj.transform.GetChild(2).localPosition = new Vector2((width + space), (width + space) * 0.5f);
			obj.transform.GetChild(3).localPosition = new Vector2(0, -(width + space) * 0.5f);
		}

		/// <summary>
		/// Two cells stacked vertically; only children 0 and 1 are placed, while GetChildPosList
		/// reads every child, so the piece should have exactly two.
		/// </summary>
		public static void FormatTetris_2(GameObject obj, float width, float space)
		{
			obj.transform.GetChild(1).localPosition = new Vector2(0, (width + space) * 0.5f);
			obj.transform.GetChild(0).localPosition = new Vector2(0, -(width + space) * 0.5f);

			SetPoligonPoints(obj, width, space);
		}

		/// <summary>
		/// Turns each child centre into the four corners of a square of side width, in the order
		/// top-left, bottom-left, bottom-right, top-right. Facing corners of neighbouring cells end
		/// up exactly space apart (s - width), which is what GetPoints searches for.
		/// </summary>
		private static List<Vector2> GetChildPosList(GameObject obj, float width)
		{
			var points = new List<Vector2>();

			for (int i = 0, max = obj.transform.childCount; i < max; ++i)
			{
				var pos = (Vector2)obj.transform.GetChild(i).localPosition;

				points.Add(pos + new Vector2(-width / 2, width / 2));
				points.Add(pos + new Vector2(-width / 2, -width / 2));
				points.Add(pos + new Vector2(width / 2, -width / 2));
				points.Add(pos + new Vector2(width / 2, width / 2));
			}

			return points;
		}

		/// <summary>
		/// Tries up to four directions starting from dir, moving to the next enum value and
		/// wrapping past Up back to Left, and returns the first hit with the direction that found
		/// it; returns null when no direction matches.
		/// </summary>
		private static Tuple<Vector2, EColliderDrawDircetion> GetSortedPoint(List<Vector2> points, int index, Vector2 firstPoint,
				Vector2 source, EColliderDrawDircetion dir, float width)
		{
			Tuple<Vector2, EColliderDrawDircetion> item = null;

			for (int i = 0; i < 4; ++i)
			{
				var result = GetPointWithDir(points, index, firstPoint, source, dir, width);

				if (result.Item1)
				{
					item = new Tuple<Vector2, EColliderDrawDircetion>(result.Item2, dir);
					break;
				}
				else
				{
					dir += 1;
					dir = dir > EColliderDrawDircetion.Up ? EColliderDrawDircetion.Left : dir;
				}
			}

			return item;
		}

		/// <summary>
		/// Here width is the step length being tested; GetPoints passes either space or the cell
		/// width.
		/// </summary>
		private static Tuple<bool, Vector2> GetPointWithDir(List<Vector2> ponits, int index, Vector2 firstPoint,
				Vector2 source, EColliderDrawDircetion dir, float width)
		{
			Vector2 resetPoint = new Vector2();
			bool isGetReslut = false;
			Func<Vector2, Vector2, bool> func = null;

			// Each predicate accepts a point exactly one step from source along dir on the same
			// row or column, compared with Util.CheckFloatEquals rather than ==.
			if (dir == EColliderDrawDircetion.Left)
			{
					func = (item, sourceItem) => Util.CheckFloatEquals(item.y, sourceItem.y) &&
							Util.CheckFloatEquals((item.x - sourceItem.x), -width);
			}
			else if (dir == EColliderDrawDircetion.Down)
			{
					func = (item, sourceItem) => Util.CheckFloatEquals(item.x, sourceItem.x) &&
							Util.CheckFloatEquals((item.y - sourceItem.y), -width);
			}
			else if (dir == EColliderDrawDircetion.Right)
			{
					func = (item, sourceItem) => Util.CheckFloatEquals(item.y, sourceItem.y) &&
							Util.CheckFloatEquals((item.x - sourceItem.x), width);
			}
			else if (dir == EColliderDrawDircetion.Up)
			{
					func = (item, sourceItem) => Util.CheckFloatEquals(item.x, sourceItem.x) &&
							Util.CheckFloatEquals((item.y - sourceItem.y), width);
			}

			// The start point was removed from ponits when it was recorded, so it is tested
			// separately; this is what lets the walk close back to where it began.
			if (index != 0 && func(firstPoint, source))
			{
				resetPoint = firstPoint;
				isGetReslut = true;
			}
			else
			{
				// Otherwise the first remaining corner in list order that matches wins.
				foreach (var item in ponits)
				{
					if (func(item, source))
					{
						resetPoint = item;
						isGetReslut = true;
						break;
					}
				}
			}

			return new Tuple<bool, UnityEngine.Vector2>(isGetReslut, resetPoint);
		}

		/// <summary>
		/// Rebuilds the collider from the children's current local positions, so it must run after
		/// the cells are placed; obj needs a PolygonCollider2D.
		/// </summary>
		public static void SetPoligonPoints(GameObject obj, float width, float space)
		{
			var points = GetChildPosList(obj, width);
			var sortedPoins = GetPoints(points, width, space);

			var coll = obj.GetComponent<PolygonCollider2D>();
			// Offset is zeroed so the vertices, given in the parent's local space, line up with
			// the cells instead of being shifted.
			coll.offset = Vector2.zero;
			coll.points = sortedPoins;
		}

		/// <summary>
		/// Traces the outline corner to corner: each step prefers a neighbour exactly space away
		/// (across the gap between touching cells) and falls back to one a full width away (along a
		/// cell edge). Visited corners are removed from posList so none is reused.
		/// </summary>
		private static Vector2[] GetPoints(List<Vector2> posList, float width, float space)
		{
			var sortedPoints = new List<Tuple<UnityEngine.Vector2, EColliderDrawDircetion>>();
			var desSortedYaxis = new Func<Vector2, Vector2, int>((left, right) => -left.y.CompareTo(right.y));
			var ascSortedXaxis = new Func<Vector2, Vector2, int>((left, right) => left.x.CompareTo(right.x));

			// Ordered with the descending-y and ascending-x comparers; the first entry becomes the
			// start of the walk.
			posList.Sort(new Sort<Vector2>(desSortedYaxis, ascSortedXaxis));
			int initPosCount = posList.Count;

			int index = 0;
			// Records a step, drops its corner from the candidates and advances index, which
			// GetPointWithDir checks before allowing the start point to be matched again.
			Action<Tuple<UnityEngine.Vector2, EColliderDrawDircetion>> AddSortedPoints =
					(data) =>
					{
						sortedPoints.Add(data);
						posList.Remove(data.Item1);

						++index;
					};

			var firstPoint = posList[0];
			// The start is tagged Left, which seeds the direction search for the first step.
			AddSortedPoints(new Tuple<Vector2, EColliderDrawDircetion>(firstPoint, EColliderDrawDircetion.Left));

			// At most one step per remaining corner; an iteration in which neither step length
			// matches adds nothing and just uses up one pass.
			for (var i = 0; i < initPosCount - 1; ++i)
			{
				var item = sortedPoints[sortedPoints.Count - 1];
				var point = item.Item1;
				var dircetion = item.Item2;

				var order1 = GetSortedPoint(posList, index, firstPoint, point, dircetion, space);

				if (order1 != null)
				{
					AddSortedPoints(order1);
					continue;
				}

				var order2 = GetSortedPoint(posList, index, firstPoint, point, dircetion, width);

				if (order2 != null)
				{
					AddSortedPoints(order2);
					continue;
				}
			}

			// Without this, every corner on a straight run would stay in the polygon; afterwards
			// only turning vertices remain.
			RemoveRedundantPonits(sortedPoints);

			return sortedPoints.Select(item => item.Item1).ToArray();
		}

		/// <summary>
		/// A point is dropped when the direction recorded on the next point (the last wraps to the
		/// first) equals its own, meaning the edge runs straight through it. Removals are collected
		/// first so the scan is not disturbed by the list shrinking.
		/// </summary>
		private static void RemoveRedundantPonits(List<Tuple<Vector2, EColliderDrawDircetion>> datas)
		{
			var unNecessaryDatas = new List<Tuple<Vector2, EColliderDrawDircetion>>();

			for (var i = 0; i < datas.Count; ++i)
			{
				var item = datas[i];

				var index = i + 1;
				index = index < datas.Count ? index : 0;

				var nextItem = datas[index];

				if (item.Item2 == nextItem.Item2)
				{
					unNecessaryDatas.Add(item);
				}
			}

			foreach (var dt in unNecessaryDatas)
			{
				datas.Remove(dt);
			}
		}
		#endregion

		/// <summary>
		/// All four weights are equal here and IsConstantSpeed is off, unlike the other two
		/// presets.
		/// </summary>
		public static readonly BattleSettings AutoSettings = new BattleSettings
		{
				Weight_1 = 50,
				Weight_2 = 50,
				Weight_4 = 50,
				Weight_8 = 50,

				BlockSize = 1,
				BlockSizeChange = 1,
				IsConstantSpeed = false,
				ConstantSpeed = 2,
				Gravity_Drop = 5,
				Gravity_Stable = 5,
				Explosion_Drop = 500,
				ExplosionRadius_Drop = 3,
				Explosion_Merge = 150,
				ExplosionRadius_Merge = 2,
				StartTurnInterval = 1,
				DeadTime = 3.5f
		};

		/// <summary>
		/// The four weights add up to 100, with IsConstantSpeed on and a larger block size than the
		/// other presets.
		/// </summary>
		public static readonly BattleSettings NormalSettings = new BattleSettings
		{
				Weight_1 = 35,
				Weight_2 = 30,
				Weight_4 = 25,
				Weight_8 = 10,

				BlockSize = 1.3f,
				BlockSizeChange = 1.1f,
				IsConstantSpeed = true,
				ConstantSpeed = 1.8f,
				Gravity_Drop = 5,
				Gravity_Stable = 5,
				Explosion_Drop = 500,
				ExplosionRadius_Drop = 3,
				Explosion_Merge = 100,
				ExplosionRadius_Merge = 2,
				StartTurnInterval = 1.6f,
				DeadTime = 1.5f
		};

		/// <summary>
		/// Sets no Gravity_Drop, Explosion_* or ExplosionRadius_* values, so those keep whatever
		/// BattleSettings initialises them to.
		/// </summary>
		public readonly static BattleSettings BuildingSettings = new BattleSettings
		{
				Weight_1 = 35,
				Weight_2 = 30,
				Weight_4 = 25,
				Weight_8 = 10,
				BlockSize = 1,
				BlockSizeChange = 1.1f,
				IsConstantSpeed = true,
				ConstantSpeed = 2.5f,
				Gravity_Stable = 5f,
				StartTurnInterval = 1.5f,
				DeadTime = 5
		};
}
