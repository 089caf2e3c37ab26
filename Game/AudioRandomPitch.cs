/*
 * At start, sets the audio pitch to base_pitch shifted randomly by up to random_amount either way.
 */
using System;
using UnityEngine;

public class AudioRandomPitch : MonoBehaviour
{

    public float base_pitch;
    public float random_amount;



    void Start()
    {

        audio.pitch = base_pitch + UnityEngine.Random.Range( -random_amount , random_amount );

    }

}
