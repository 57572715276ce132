/*
 * Spawns obstacle and coin patterns ahead of a moving x position. LoadPatterns must run once
 * first: it loads the "Patterns" scene additively, deactivates each child pattern and files it in
 * a static list by its Difficulty value. Each instance holds the spawned-object list it shares
 * with its owner and the coin probabilities of one run. update decides when a pattern is needed
 * and how hard it should be, and LoadPattern clones its tagged children into the world and moves
 * lastPatternEnd forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

class PatternManager
{
    /// <summary>
    /// Difficulty values must be 1 to 4, because they are stored at index difficulty - 1.
    /// </summary>
    private const int MaxDifficulty = 4;
    private static List<Difficulty>[] patterns;
    /// <summary>
    /// The x coordinate where the last placed pattern ends; update spawns again only when the
    /// position is within 50 of it.
    /// </summary>
    public float lastPatternEnd = 0;

    /// <summary>
    /// Supplied by the constructor's caller; every object LoadPattern spawns is added to it.
    /// </summary>
    private List<GameObject> listOfAll;

    private float coinProb = 1;
    private float doubleCoinProb = 0;

    public PatternManager(List<GameObject> listOfAll, float coinProb, float doubleCoinProb)
    {
        this.listOfAll = listOfAll;
        this.coinProb = coinProb;
        this.doubleCoinProb = doubleCoinProb;
    }

    public static IEnumerator LoadPatterns()
    {
        Application.LoadLevelAdditive("Patterns");
        // Waits one frame, since objects from an additively loaded level cannot be found until
        // then.
        yield return null;

        patterns = new List<Difficulty>[MaxDifficulty];
        for (int i = 0; i < MaxDifficulty; i++)
            patterns[i] = new List<Difficulty>();
        
        Transform pparent = GameObject.Find("Patterns").transform;
        for (int i = 0; i < pparent.childCount; i++)
        {
            Transform pattern = pparent.GetChild(i);
            pattern.gameObject.SetActive(false);
            Difficulty diff = pattern.GetComponent<Difficulty>();
            patterns[diff.difficulty - 1].Add(diff);
        }
    }

    /// <summary>
    /// The pattern must have _LEFT and _RIGHT children. For example, with _LEFT at x = -10, _RIGHT
    /// at 20 and pos = 100, the offset is 110, a child at -5 lands at 105, and lastPatternEnd
    /// becomes 130.
    /// </summary>
    public void LoadPattern(Difficulty diff, float pos)
    {
        Transform t = diff.transform;
        bool reverse = false;

        // A flippable pattern is mirrored with a 50% chance.
        if (diff.canFlip && UnityEngine.Random.Range(0, 2) == 0)
            reverse = true;

        Transform left = t.Find("_LEFT");
        Transform right = t.Find("_RIGHT");
        float len = right.localPosition.x - left.localPosition.x;
        Vector3 add = new Vector3(pos - left.localPosition.x, 0, 0);
        for (int i = 0; i < t.childCount; i++)
        {
            Transform obj = t.GetChild(i);
            // Only children tagged "hit" or "coin" are cloned; the markers and any other children
            // are skipped.
            if (obj.gameObject.CompareTag("hit") || obj.gameObject.CompareTag("coin"))
            {
                bool doubleCoin = false;

                if (obj.gameObject.CompareTag("coin"))
                {
                    // A coin is kept with probability coinProb; a kept coin then becomes a double
                    // coin with probability doubleCoinProb, drawn independently.
                    if (UnityEngine.Random.value > coinProb) //if skip coin
                        continue;
                    if (UnityEngine.Random.value < doubleCoinProb)
                        doubleCoin = true;
                }


                Vector3 loc = add + obj.localPosition;
                Quaternion rot = obj.localRotation;
                if (reverse)
                {
                    // Flips vertically: the new y is the _LEFT marker's world y minus y, plus 0.5.
                    // The rotation has x and w negated and is then turned 180 degrees about the z
                    // axis.
                    loc = new Vector3(loc.x, left.position.y - loc.y + 0.5f, loc.z);
                    rot = new Quaternion(-rot.x, rot.y, rot.z, -rot.w)*
                        Quaternion.AngleAxis(180, Vector3.forward);
                }
                Transform newObj =
                    (Transform) UnityEngine.Object.Instantiate(obj, loc, rot);

                if (doubleCoin)
                {
                    // Double coins are tinted orange and scaled up 1.2 times; normal coins are
                    // scaled down to 0.9.
                    newObj.gameObject.GetComponent<SpriteRenderer>().color = new Color32(234, 150, 0, 255);
                    newObj.localScale *= 1.2f;
                }
                else if (obj.gameObject.CompareTag("coin"))
                {
                    newObj.localScale *= 0.9f;
                }

                listOfAll.Add(newObj.gameObject);
            }
        }
        lastPatternEnd = pos + len;
    }

    /// <summary>
    /// Only indices 0 and 1 are chosen here. With 30 or fewer cave blocks the index is always 0;
    /// from 31 to 49 it is 1 with a 25% chance, from 50 to 79 with 55%, and from 80 upward with
    /// 85%. The chosen list must not be empty. The new pattern starts 15 * spacing after the last
    /// one ends.
    /// </summary>
    public void update(float pos, int caveBlocks, float spacing)
    {
        if (lastPatternEnd - pos > 50)
            return;

        int difficulty = 0;
        if (caveBlocks > 30)
        {
            if (caveBlocks < 50)
            {
                if (UnityEngine.Random.value < 0.25f)
                    difficulty = 1;
            }
            else if (caveBlocks < 80)
            {
                if (UnityEngine.Random.value < 0.55f)
                    difficulty = 1;
            }
            else
            {
                if (UnityEngine.Random.value < 0.85f)
                    difficulty = 1;
            }
        }
		Difficulty d = patterns[difficulty][UnityEngine.Random.Range(0, patterns[difficulty].Count)];
		LoadPattern(d, lastPatternEnd + 15*spacing);
    }
}
