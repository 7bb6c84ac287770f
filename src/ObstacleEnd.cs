/*
 * Plays a sound, then over three seconds grows its TextMesh font from 25 to 300, fades it out and
 * spins it faster each frame. At the end it destroys its own object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ObstacleEnd : MonoBehaviour {

    float time = 3f;
    int startsize = 25;
    int endsize = 300;

    // Use this for initialization
    void Start () {
        StartCoroutine(Animate());

    }
    IEnumerator Animate()
    {
        GameMaster.GM.PlaySingle2(6);
        float timer = 0.0f;
        TextMesh mytext = GetComponent<TextMesh>();
        while (timer <= time)
        {
            // The size grows linearly. At timer 1.5 of 3 it is (300-25)*0.5+25 = 162.5, stored as
            // 162.
            float fs = (endsize - startsize) * timer / time + startsize;
            mytext.fontSize = (int)fs;
            
            Color thiscolor = mytext.color;
            thiscolor.a = 1.0f - timer / time;
            mytext.color = thiscolor;

            timer += Time.deltaTime;

            // The turn per frame is timer/time*10 degrees, so the spin speeds up from 0 to about
            // 10 degrees per frame.
            transform.RotateAround(transform.position, transform.up, (timer / time) * 10);

            yield return null;
        }
        
        Destroy(gameObject);
    }
}
