/*
 * Shares its object's Animation through a static, so any code can play it after Awake.
 */
using System;
using UnityEngine;

public class TimeAddController : MonoBehaviour
{
    private static Animation timeAddAnimation;

    void Awake()
    {
        timeAddAnimation = animation;
    }

    public static void StartAnimation()
    {
        timeAddAnimation.Play();
    }
}
