/*
 * Spawns copies of a particle-system prefab raised one unit above a given point, for marking move
 * commands. PlayMoveEffect emits a single particle and schedules the copy's destruction, throttled
 * by one static timestamp shared by all callers. CreateMoveEffect only places the copy and leaves
 * emitting and cleanup to the caller.
 */
using UnityEngine;

public class Pair<T, U>
{
    public Pair(T first, U second)
    {
        First = first;
        Second = second;
    }
    public Pair()
    { }

    public T First { get; set; }
    public U Second { get; set; }
}

internal static class ParticleHelper
{
    private const float DelayBetweenMoveEffects = 0.25f;
    private const float MoveCommandEffectHeight = 1.0f;

    /// <summary>
    /// Starts at 0, so calls made while Time.time is at most 0.25 s do nothing.
    /// </summary>
    private static float lastMoveEffectEmitted = 0;

    public static void PlayMoveEffect(ParticleSystem moveCommandEffect, Vector3 pos)
    {
        var currentTime = Time.time;
        var actionDifference = currentTime - lastMoveEffectEmitted;

        // The test is strict: with the last effect at t=1.0, a call at 1.2 (difference 0.2) is
        // skipped and one at 1.3 plays.
        if (actionDifference > DelayBetweenMoveEffects)
        {
            pos.y += MoveCommandEffectHeight;
            var effectInstance = Object.Instantiate(moveCommandEffect,
                                                    pos,
                                                    moveCommandEffect.transform.rotation) as ParticleSystem;
            effectInstance.Emit(1);
            Object.Destroy(effectInstance.gameObject, effectInstance.startLifetime + DelayBetweenMoveEffects);
            lastMoveEffectEmitted = Time.time;
        }
    }

    public static ParticleSystem CreateMoveEffect(ParticleSystem moveCommandEffect, Vector3 pos)
    {
        pos.y += MoveCommandEffectHeight;
        var effectInstance = Object.Instantiate(moveCommandEffect,
                                                pos,
                                                moveCommandEffect.transform.rotation) as ParticleSystem;
        return effectInstance;
    }
}
