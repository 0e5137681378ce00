using System;
using UnityEngine;

public static class GeneralFunctions
{
    /// <summary>
    /// The method used to find a transform in the tree.
    /// Starting from the root, it searches the children. 
    /// </summary>
    public static Transform SearchHierarchy(Transform current, String name)
    {
        // Depth-first search that returns the first match, with the node itself checked before its
        // children. It returns null when nothing matches.
        if (current.name == name)
            return current;

        for (int i = 0; i < current.childCount; i++)
        {
            Transform child = SearchHierarchy(current.GetChild(i), name);
            if (child != null)
                return child;
        }

        return null;

    }
}
