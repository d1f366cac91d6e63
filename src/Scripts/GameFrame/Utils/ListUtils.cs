/*
 * Filter and iteration helpers over List<T>, each offered with an interface or a delegate, where
 * the interface overloads forward their method to the delegate ones. Action walks a list forward
 * and ActionD walks it backward; both skip null elements and stop when the callback returns false.
 * FindAll runs Action with a closure that collects matches and stops after maxCount of them, and
 * FindOne is FindAll limited to one. FindAll and FindOne are instance methods, so they need a
 * ListUtils object, and a maxCount of zero or less means no limit.
 */
using System;
using System.Collections.Generic;

namespace TorvoNia
{
    public class ListUtils
    {
        public interface IFilter<T>
        {
            bool check(T d, int index);
        }

#region Filter

        public delegate bool DFilter<T>(T data, int index);

        /// <summary>
        /// Removes matching non-null elements in place, stops after maxCount removals, and returns
        /// null on every path. After a removal, i and count step back so the element that slid into
        /// slot i is checked next. The filter then sees that element's new index, so removing b
        /// from [a, b, c] passes c with index 1.
        /// </summary>
        public static List<T> RemoveAll<T>(List<T> list, IFilter<T> filter, int maxCount)
        {
            int count = (list != null) ? list.Count : 0;
            if (count <= 0)
            {
                return null;
            }

            int findCount = 0;
            for (int i = 0; i < count; i++)
            {
                T data = list[i];
                if (data == null)
                {
                    continue;
                }
                if (filter.check(data, i))
                {
                    list.RemoveAt(i);
                    findCount++;
                    count--;
                    i--;
                    if (maxCount > 0 && findCount >= maxCount)
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        public List<T> FindAll<T>(List<T> list, IFilter<T> filter, int maxCount)
        {
            return FindAll<T>(list, filter.check, maxCount);
        }

        public List<T> FindAll<T>(List<T> list, DFilter<T> filter, int maxCount)
        {
            // Returns null for a null or empty list; otherwise returns a list that may be empty.
            int count = (list != null) ? list.Count : 0;
            if (count <= 0)
            {
                return null;
            }

            List<T> findList = new List<T>();
            int findCount = 0;

            DAction<T> action = (T data, int index) =>
            {
                if (filter(data, index))
                {
                    findList.Add(data);
                    findCount++;
                    if (maxCount > 0 && findCount >= maxCount)
                    {
                        return false;
                    }
                }
                return true;
            };

            // A maxCount of 0 here means Action never stops on its own; only the closure's false
            // return ends the walk early.
            Action(list, action, 0);

            return findList;
        }

        public T FindOne<T>(List<T> list, IFilter<T> filter)
        {
            return FindOne<T>(list, filter.check);
        }

        public T FindOne<T>(List<T> list, DFilter<T> filter)
        {
            List<T> findList = FindAll<T>(list, filter, 1);
            int count = (findList != null) ? findList.Count : 0;
            if (count <= 0)
            {
                // No match, or a null or empty list, gives default(T).
                return default(T);
            }
            return findList[0];
        }

#endregion	//	Filter

#region Action

        public interface IAction<T>
        {
            bool action(T d, int index);
        }

        public delegate bool DAction<T>(T data, int index);

        public static int Action<T>(List<T> list, IAction<T> action, int maxCount)
        {
            return Action(list, action.action, maxCount);
        }

        /// <summary>
        /// Returns the index where the callback returned false, the current index once i reaches
        /// maxCount, or Count after a full pass. The limit is checked after the callback, so
        /// maxCount 2 visits indexes 0, 1 and 2 and returns 2.
        /// </summary>
        public static int Action<T>(List<T> list, DAction<T> action, int maxCount)
        {
            int count = (list != null) ? list.Count : 0;
            if (count <= 0)
            {
                return 0;
            }

            for (int i = 0; i < count; i++)
            {
                T data = list[i];
                if (data == null)
                {
                    continue;
                }
                if (!action(data, i))
                {
                    return i;
                }
                if (maxCount > 0 && i >= maxCount)
                {
                    return i;
                }
            }
            return count;
        }

        public static int ActionD<T>(List<T> list, IAction<T> action, int maxCount)
        {
            return ActionD(list, action.action, maxCount);
        }

        /// <summary>
        /// Walks from the last element to the first, and acount counts the non-null elements
        /// visited. It returns acount when the callback stops or the walk ends, but returns the
        /// current index i when acount reaches maxCount.
        /// </summary>
        public static int ActionD<T>(List<T> list, DAction<T> action, int maxCount)
        {
            int count = (list != null) ? list.Count : 0;
            if (count <= 0)
            {
                return 0;
            }

            int acount = 0;
            for (int i = count - 1; i >= 0; i--)
            {

                T data = list[i];

                if (data == null)
                {
                    continue;
                }
                acount++;
                if (!action(data, i))
                {
                    return acount;
                }

                if (maxCount > 0 && acount >= maxCount)
                {
                    return i;
                }
            }
            return acount;
        }

        /// <summary>
        /// Returns 1, 0 or -1 in the style of a sort comparer.
        /// </summary>
        public static int compare(int a, int b)
        {
            if (a > b)
            {
                return 1;
            }
            return (a == b) ? 0 : -1;
        }

        /// <summary>
        /// Any comparison involving NaN falls through to -1, since both &gt; and == are false.
        /// </summary>
        public static int compare(float a, float b)
        {
            if (a > b)
            {
                return 1;
            }
            return (a == b) ? 0 : -1;
        }
#endregion
    }
}
