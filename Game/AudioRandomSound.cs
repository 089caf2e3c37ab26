/*
 * Plays one clip chosen at start from random_sounds; the integer Range excludes Length, so the
 * index stays valid.
 */
using System;
using UnityEngine;

public class AudioRandomSound : MonoBehaviour
{

    public AudioClip[] random_sounds;



    void Start()
    {

        audio.clip = random_sounds[UnityEngine.Random.Range( 0 , random_sounds.Length )];
        audio.Play( );

    }



}
