/*
 * Holds the SpawnAnimation objects waiting for the player. Each frame it activates those now in
 * range, starts a 0.5-second spring scale tween to their saved scale, and drops them from the
 * list.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SpawnAnimationManager : MonoSingleton<SpawnAnimationManager>
{
    private BetterList<SpawnAnimation> m_animations = new BetterList<SpawnAnimation>();
    private Hashtable m_tweenHash = LeanTween.h(new object[] { "ease", LeanTweenType.spring, "loopType", LeanTweenType.once });

    public void RegisterAnimation(SpawnAnimation animation)
    {
        m_animations.Add(animation);
    }

    public void DeregisterAnimation(SpawnAnimation animation)
    {
        int size = m_animations.size;
        for (int i = 0; i < size; ++i)
        {
            if (m_animations[i] == animation)
            {
                // Swap-with-last removal: constant time, but list order is not kept.
                m_animations[i] = m_animations[--m_animations.size];
                break;
            }
        }
    }

    private void Update()
    {
        Track track = Track.inst;
        List<float> distances = track.spawnAnimationDistances; 

        int size = m_animations.size;
        for (int i = 0; i < size; ++i)
        {
            SpawnAnimation animation = m_animations[i];
            if (animation.ShouldTrigger(Player.inst.GetLanePosition(), distances))
            {
                animation.gameObject.SetActive(true);

                LeanTween.scale(animation.gameObject, animation.targetScale, 0.5f, m_tweenHash);

                // The last entry moves into slot i, so i and size step back to test the moved
                // entry on the next pass.
                m_animations[i] = m_animations[--m_animations.size];
                --i;
                --size;
            }
        }
    }
}
