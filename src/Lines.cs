/*
 * Shows and flashes the payline sprites, one per line in the game model. A flash can run alone,
 * ending with FinishedFlashLine, or as a group through FlashLines, where a shared pending list is
 * drained as each flash ends and FinishedFlashLines fires once it is empty.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Linq;
using System;

public class Lines : MonoBehaviour
    {
    public TLUIToolkit gameplayToolkit;
    public event EventHandler FinishedFlashLines;
    public event EventHandler<LineEventArgs> FinishedFlashLine;

    private TLUISprite[] lines;
    private IList<int> linesToFlash;

    // Use this for initialization
    void Start()
        {
		// Top offsets per line index, applied to the sprite for line i+1; the array must hold at
		// least NumberOfLines entries.
		float[] lineYPositions = { 0.5f, 0.25f, 0.727f, 0.25f, 0.25f, 0.25f, 0.5f, 0.5f, 0.25f, 0.25f, 0.5f, 0.25f, 0.5f, 0.25f, 0.5f, 0.25f, 0.5f, 0.25f, 0.25f, 0.25f, 0.25f, 0.25f, 0.25f, 0.25f, 0.25f};

        lines = new TLUISprite[GameModel.SharedInstance.NumberOfLines];
        for (int i = 0; i < lines.Length; i++)
            {
            var line = gameplayToolkit.SpriteWithName(string.Format("line{0}.png", i + 1), Constants.ZIndex.Lines);
            var scale = line.scale;
            line.scale = new Vector3(scale.x * 2f, scale.y * 2f, scale.z);
            line.hidden = true;

			line.positionFromTop(lineYPositions[i]);	
		
            lines[i] = line;
            }
        }

    // Update is called once per frame
    void Update()
        {
        }

    public void FlashLines(int[] lines)
        {
        // Set before the flashes start, so every flash of this group sees the list and reports
        // into it; an empty array starts no flash and raises nothing here.
        linesToFlash = new List<int>(lines);
        foreach (var line in lines)
            {
            FlashLine(line);
            }
        }

    public void FlashLine(int index)
        {
        StartCoroutine(Flash(index));
        }

    IEnumerator Flash(int index)
        {
        lines[index].hidden = false;

        // Stepping the sprite's own flash enumerator inside this coroutine holds back the hiding
        // and events until that animation has run out.
        var flash = lines[index].Flash();
        while (flash.MoveNext())
        	yield return flash.Current;

        lines[index].hidden = true;

        if (linesToFlash != null)
            {
            // Remove takes one matching entry, so a line listed twice needs two finished flashes.
            linesToFlash.Remove(index);
            if (linesToFlash.Count == 0)
                {
                linesToFlash = null;

                if (FinishedFlashLines != null)
                    FinishedFlashLines(this, EventArgs.Empty);
                }
            }
        else
            {
            if (FinishedFlashLine != null)
                FinishedFlashLine(this, new LineEventArgs(index));
            }
        }

    public void RemoveLineFlashEventHandlers()
        {
        if (FinishedFlashLine != null)
            {
            // Every subscribed delegate is removed, leaving both events with no handlers.
            foreach (var invocation in FinishedFlashLine.GetInvocationList())
                {
                FinishedFlashLine -= (EventHandler<LineEventArgs>)invocation;
                }
            }

        if (FinishedFlashLines != null)
            {
            foreach (var invocation in FinishedFlashLines.GetInvocationList())
                {
                FinishedFlashLines -= (EventHandler)invocation;
                }
            }
        }

    /// <summary>
    /// Stopping the coroutines drops the pending group and raises no finished events.
    /// </summary>
    public void StopAllAnimations()
        {
        StopAllCoroutines();
        // Clearing the list makes later single flashes report FinishedFlashLine again.
        linesToFlash = null;

        foreach (var item in lines)
            {
            item.hidden = true;
            }
        }

    public void ResetLineButtons()
        {
        }
    }
