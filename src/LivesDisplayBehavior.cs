/*
 * Spawns one icon per remaining life in a row spaced by margin and positioned according to
 * maxLives. The icons bob together vertically. They scale in on the first Update and scale out
 * once the handler has at most one intermission beat left.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class LivesDisplayBehavior : MonoBehaviour
{
    public GameObject lifePrefab;
    public Vector3 center = new Vector3(0, 5, 0);
    float floatY;
    float originalY;
    public float margin = 2;
    List<GameObject> lives = new List<GameObject>();
    bool tweenedIn, tweenedOut;
    MicrogameGetterBehavior microgameGetterBehavior;
    void Start()
    {
        originalY = center.y;
        microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
        if (microgameGetterBehavior.microgameHandlerBehavior)
        {
            for (int i = 0; i < microgameGetterBehavior.microgameHandlerBehavior.lives; i++)
            {
                // Slots are laid out from the left for the full maxLives count, so missing lives
                // leave gaps on the right. For example, if maxLives / 2 gives 2 and margin is 2,
                // slots fall at -3, -1, 1 and 3.
                float spawnX = (i + 0.5f - (microgameGetterBehavior.microgameHandlerBehavior.maxLives / 2)) * margin;
                GameObject life = Instantiate(lifePrefab, new Vector3(center.x + spawnX, center.y, center.z), Quaternion.identity);
                // Starts at zero size so the first Update can tween each icon in.
                life.transform.localScale = new Vector3(0, 0, 0);
                lives.Add(life);
            }
        }
    }

    void Update()
    {
        // A fast, small bob: amplitude 1/32 unit around the starting height.
        floatY = originalY + Mathf.Sin(Time.time * 48) / 32;
        for (int i = 0; i < lives.Count; i++)
        {
            var life = lives[i];
            life.transform.position = new Vector3(life.transform.position.x, floatY, life.transform.position.z);
        }

        if (!tweenedIn)
        {
            tweenedIn = true;
            for (int i = 0; i < lives.Count; i++)
            {
                lives[i].transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.15f);
            }
        }

        // Reads the handler without a check. Start spawns icons only when a handler exists, so the
        // list is empty otherwise.
        if (!tweenedOut && microgameGetterBehavior.microgameHandlerBehavior.intermissionBeatsLeft <= 1)
        {
            tweenedOut = true;
            for (int i = 0; i < lives.Count; i++)
            {
                lives[i].transform.DOScale(new Vector3(0.0f, 0.0f, 0.0f), 0.15f);
            }
        }
    }
}
