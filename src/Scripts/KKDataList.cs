/*
 * Wraps a List<T> with virtual add, remove and replace operations and filter searches. FindAll,
 * FindOne and the filter form of Replace all run through Action, which walks the list forward and
 * stops as soon as the callback returns false; ActionD walks backward. Unlike ListUtils, null
 * elements are passed to the callbacks.
 */
using System;
using System.Collections.Generic;

public class KKDataList<T>
{
    public delegate bool DAction(T data, int index);
    public delegate bool DFilter(T data);

    protected List<T> list = null;

    public KKDataList()
    {
        list = new List<T>();
    }

    public int count
    {
        get
        {
            return (list != null) ? list.Count : 0;
        }
    }

    public T this[int i]
    {
        get
        {
            // The list is set in the constructor, so an out-of-range i throws from List rather
            // than returning default.
            return (list != null) ? list[i] : default(T);
        }
    }

    public virtual int Add(T data)
    {
        list.Add(data);
        // Returns the new Count, not the index of the added item.
        return list.Count;
    }

    public virtual bool Remove(T data)
    {
        return list.Remove(data);
    }

    /// <summary>
    /// An index at or past the end appends instead: on a list of 3, index 7 adds at position 3 and
    /// returns 4. An in-range index returns that index, and a negative index makes the List throw.
    /// </summary>
    public virtual int Replace(T data, int index)
    {
        if (index >= list.Count)
        {
            return Add(data);
        }
        list[index] = data;
        return index;
    }

    protected virtual int Replace(T data, DFilter filter)
    {
        int findIndex = -1;

        // Replaces only the first match and returns what Replace returned, or -1 when nothing
        // matched. Writing list[index] inside the callback does not disturb the walk, since Action
        // indexes the list rather than enumerating it.
        DAction action = (T f, int index) =>
        {
            if (filter(f))
            {
                findIndex = Replace(data, index);
                return false;
            }
            return true;
        };

        Action(action);

        return findIndex;
    }

    protected virtual void Clear()
    {
        list.Clear();
    }

    public virtual List<T> FindAll(DFilter filter)
    {
        List<T> findList = new List<T>();

        DAction action = (T data, int index) =>
        {
            if (filter(data))
            {
                findList.Add(data);
            }
            return true;
        };

        Action(action);

        return findList;
    }

    public virtual T FindOne(DFilter filter)
    {
        List<T> findList = new List<T>();

        DAction action = (T data, int index) =>
        {
            if (filter(data))
            {
                findList.Add(data);
                return false;
            }
            return true;
        };

        // The result of Action is overwritten; only the collected match is used.
        int count = Action(action);

        count = findList.Count;
        if (count <= 0)
        {
            return default(T);
        }
        return findList[0];
    }



    /// <summary>
    /// Returns the index where the callback returned false, or Count after a full pass.
    /// </summary>
    protected int Action(DAction action)
    {
        int count = list.Count;
        if (count <= 0)
        {
            return 0;
        }
        for (int i = 0; i < count; i++)
        {
            T data = list[i];
            if (!action(data, i))
            {
                return i;
            }
        }
        return count;
    }


    /// <summary>
    /// Returns how many elements were visited, including the one that stopped the walk.
    /// </summary>
    protected int ActionD(DAction action)
    {
        int count = list.Count;
        if (count <= 0)
        {
            return 0;
        }

        int acount = 0;
        for (int i = count - 1; i >= 0; i--)
        {

            T data = list[i];

            acount++;
            if (!action(data, i))
            {
                return acount;
            }
        }
        return acount;
    }
}
