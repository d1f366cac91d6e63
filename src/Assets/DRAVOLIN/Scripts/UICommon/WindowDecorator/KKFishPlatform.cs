/*
 * Holds a serialized list of EditorNPCDir values that SetDir replaces from integer codes and that
 * GetDir returns directly, not as a copy.
 */
using UnityEngine;
using System.Collections.Generic;
public class KKFishPlatform : MonoBehaviour
{

    [SerializeField]
    public List<EditorNPCDir> FishDirList = new List<EditorNPCDir>();

	void Start () {
	
	}


    public void SetDir(List<int> dir)
    {
        // A null list leaves the current directions unchanged.
        if (dir != null)
        {
            FishDirList.Clear();
            for (int i = 0, imax = dir.Count; i < imax; i++)
            {
                FishDirList.Add((EditorNPCDir)dir[i]);
            }
        }
    }


    public List<EditorNPCDir> GetDir()
    {
        return FishDirList;
    }

}
