/*
 * Event arguments carrying one line index, fixed at construction.
 */
using UnityEngine;
using System;

/// <summary>
/// Line event arguments.
/// </summary>
public class LineEventArgs : System.EventArgs
{
    public LineEventArgs(int lineIndex)
    {
        LineIndex = lineIndex;
    }
    
    public int LineIndex
    {
        get;
        private set;
    }
}
